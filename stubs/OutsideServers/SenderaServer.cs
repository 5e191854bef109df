// Stand-in for the Sendera file exchange (HTTP part): the company id of an e-mail and EIK, the files it
// was given per company, getAllFiles, getFileById and updateFileStatus. Its SignalR hub
// (/exchange/filehub, WebSockets only) is not stood in: Mono's HttpListener cannot accept WebSockets
// (AcceptWebSocketAsync throws NotImplementedException), so the push is followed through the code.
// From the command line: SenderaServer [port] [file.json], the file
// [{"email":"E","eik":"EIK","files":{"card.jpg":"the file's text"}}].
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Telbebex.Stubs.OutsideServers
{
    /// <summary>
    /// Keeps companies (e-mail, EIK, id) and their files, and answers the file exchange's HTTP calls from them.
    /// </summary>
    public class SenderaServer : LoopbackServer
    {
        private readonly List<Company> companies = new List<Company>();
        private readonly List<StoredFile> files = new List<StoredFile>();

        /// <summary>
        /// Adds a company reached by this e-mail and EIK; returns its id.
        /// </summary>
        public int AddCompany(string email, string eik)
        {
            lock (this)
            {
                var company = new Company { Id = this.companies.Count + 1, Email = email, Eik = eik };
                this.companies.Add(company);
                return company.Id;
            }
        }

        /// <summary>
        /// Adds a file of the company, with status 0 (current); returns its id.
        /// </summary>
        public int AddFile(int companyId, string fileName, byte[] data)
        {
            lock (this)
            {
                var file = new StoredFile { Id = this.files.Count + 1, CompanyId = companyId, FileName = fileName, Data = data };
                this.files.Add(file);
                return file.Id;
            }
        }

        /// <summary>
        /// Gets the status of a file: 0 current, 1 downloaded, 2 deleted.
        /// </summary>
        public int FileStatus(int fileId)
        {
            lock (this)
            {
                return this.files.First(f => f.Id == fileId).Status;
            }
        }

        /// <summary>
        /// Reads [{"email","eik","files":{"name":"text", ...}}, ...]: the companies and their files.
        /// </summary>
        public override void Load(string path)
        {
            foreach (JObject given in Objects(ParseJson(File.ReadAllText(path))))
            {
                int companyId = this.AddCompany((string)given["email"], (string)given["eik"]);
                foreach (var file in ((JObject)given["files"] ?? new JObject()).Properties())
                {
                    this.AddFile(companyId, file.Name, Encoding.UTF8.GetBytes((string)file.Value));
                }
            }
        }

        /// <inheritdoc/>
        protected override void Answer(HttpListenerContext context, string body)
        {
            string answer;
            int status;
            lock (this)
            {
                status = this.Answer(context.Request, body, out answer);
            }

            Reply(context, status, answer);
        }

        /// <summary>
        /// Answers one request: the status code, and the body in <paramref name="answer"/>.
        /// </summary>
        private int Answer(HttpListenerRequest request, string body, out string answer)
        {
            answer = string.Empty;
            Dictionary<string, string> query = ReadForm(request.Url.Query);
            query.TryGetValue("email", out string email);
            switch (request.Url.AbsolutePath)
            {
                case "/api/companies/GetCompanyId":
                    query.TryGetValue("companyEIK", out string eik);
                    Company company = this.companies.FirstOrDefault(c => c.Email == email && c.Eik == eik);
                    answer = company?.Id.ToString();
                    return company == null ? 404 : 200;

                case "/exchange/api/files/getAllFiles":
                    query.TryGetValue("companyId", out string companyId);
                    answer = JsonConvert.SerializeObject(this.FilesOf(email).Where(f => f.CompanyId.ToString() == companyId && f.Status == 0).Select(ToJson));
                    return 200;

                case "/exchange/api/files/getFileById":
                    query.TryGetValue("id", out string id);
                    StoredFile file = this.FilesOf(email).FirstOrDefault(f => f.Id.ToString() == id);
                    answer = file == null ? null : ToJson(file).ToString();
                    return file == null ? 404 : 200;

                case "/exchange/api/files/updateFileStatus":
                    string authorization = request.Headers["Authorization"] ?? string.Empty;
                    string user = authorization.StartsWith("Basic ") ? Encoding.UTF8.GetString(Convert.FromBase64String(authorization.Substring(6))) : null;
                    JObject change = JObject.Parse(body);
                    StoredFile changed = this.FilesOf(user).FirstOrDefault(f => f.Id == (int)change["fileId"] && f.CompanyId == (int)change["companyId"]);
                    if (request.HttpMethod != "POST" || changed == null)
                    {
                        return user == null ? 401 : 404;
                    }

                    changed.Status = (int)change["status"];
                    answer = "true";
                    return 200;

                default:
                    return 404;
            }
        }

        private IEnumerable<StoredFile> FilesOf(string email)
        {
            return this.files.Where(f => this.companies.Any(c => c.Id == f.CompanyId && c.Email == email));
        }

        private static JObject ToJson(StoredFile file)
        {
            return JObject.FromObject(new
            {
                id = file.Id,
                fileName = file.FileName,
                extension = file.FileName.Split('.').Last(),
                fileSize = file.Data.Length.ToString(),
                dataFiles = Convert.ToBase64String(file.Data),
                companyId = file.CompanyId,
            });
        }

        private class Company
        {
            public int Id;
            public string Email;
            public string Eik;
        }

        private class StoredFile
        {
            public int Id;
            public int CompanyId;
            public string FileName;
            public byte[] Data;
            public int Status;
        }
    }
}
