/*
 * Builds HotelRunner request addresses from ApiEndpoints.BaseURL and reads the HotelRunner logo
 * bytes embedded as a resource in the Core assembly.
 */
using Telbebex.Hotel.Core.Interfaces.Services.ExternalServices;
using System;
using System.Net.Http;
using System.Reflection;

namespace Telbebex.Hotel.Desktop.Modules.ExternalCommunications.Services.HotelRunner
{
    public class HotelRunnerService : IHotelRunnerService
    {
        public string GenerateRequestURL(string component, string token, string id)
        {
            // Token and id are inserted as given, for example component "rooms", token "t", id "5"
            // gives BaseURL/rooms?token=t&hr_id=5.
            return $"{ApiEndpoints.BaseURL}/{component}?token={token}&hr_id={id}";
        }

        public byte[] GetIconImage()
        {
            byte[] imageArray = null;

            try
            {
                string manifestResourceStream = "Telbebex.Hotel.Desktop.Core.Resources.Skins.Default.Images.HRLogo.png";

                // Locates Telbebex.Hotel.Desktop.Core.dll in the entry assembly's folder by
                // turning its CodeBase URI into a local path.
                Assembly assembly = Assembly.LoadFrom(System.IO.Path.Combine(Uri.UnescapeDataString(new Uri(System.IO.Path.GetDirectoryName(Assembly.GetEntryAssembly().CodeBase)).LocalPath), "Telbebex.Hotel.Desktop.Core.dll"));
                using (var stream = assembly.GetManifestResourceStream(manifestResourceStream))
                {
                    if (stream != null)
                    {
                        using (var memoryStream = new System.IO.MemoryStream())
                        {
                            stream.CopyTo(memoryStream);
                            imageArray = memoryStream.ToArray();
                            return imageArray;
                        }
                    }
                }

                return imageArray;
            }
            catch(Exception exception)
            {
                // Any failure, like a missing resource, gives null rather than an exception.
                return imageArray;
            }
        }
    }
}
