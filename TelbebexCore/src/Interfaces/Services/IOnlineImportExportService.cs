namespace Telbebex.Core.Interfaces.Services
{
	using System.Threading.Tasks;

	/// <summary>
	/// Online importExport service.
	/// </summary>
	public interface IOnlineImportExportService
	{
		/// <summary>
		/// Check the user identity on telbebex website.
		/// </summary>
		/// <param name="email">The email.</param>
		/// <param name="password">The password.</param>
		/// <returns>
		/// User authentication.
		/// </returns>
		Task<bool> CheckUserIdentity(string email, string password);

		/// <summary>
		/// Gets the service URL.
		/// </summary>
		/// <returns>Web service address.</returns>
		string GetServiceUrl();
	}
}
