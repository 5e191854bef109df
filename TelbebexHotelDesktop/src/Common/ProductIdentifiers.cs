/*
 * Fixed identifiers and defaults of the hotel desktop product, read through
 * IDesktopProductIdentifiers, which the Bootstrapper registers as a singleton.
 */
using System;
using System.IO;
using Telbebex.Framework.Core.Interfaces.Common;

namespace Telbebex.Hotel.Desktop.Common
{
    /// <summary>
    /// The identifiers of the hotel desktop product.
    /// </summary>
    public class ProductIdentifiers : IDesktopProductIdentifiers
    {
        public short ProductId => 1;

        public string ProductVersion => "1.0.0";

        public int FixNumber => 0;

        public DateTime ReleaseDate => new DateTime(2026, 12, 14);

        public string ProductName => "Telbebex Hotel";

        public short UpdaterProductId => 0;

        public string UpdaterProductName => string.Empty;

        public string ConfigFileName => "Hotel.config";

        /// <summary>
        /// Relative to the common application data folder, ending with a separator.
        /// </summary>
        public string ConfigFilePath => "Telbebex" + Path.DirectorySeparatorChar + "Hotel" + Path.DirectorySeparatorChar;

        /// <summary>
        /// Appends ConfigFilePath to the common application data folder; because that path ends
        /// with a separator, so does the result, for example C:\ProgramData\Telbebex\Hotel\ on
        /// Windows.
        /// </summary>
        public string AppDataFolderPath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), ConfigFilePath);

        /// <summary>
        /// A pack URI naming the default skin resource dictionary inside the Telbebex.Hotel.Desktop
        /// assembly.
        /// </summary>
        public string DefaultSkinUri => "/Telbebex.Hotel.Desktop;component/src/Skins/Default.xaml";

        public int ActivationId => 0;

        public string DefaultServer => @".\SQLEXPRESS";

        public string DefaultUser => "sa";

        public string DefaultPassword => string.Empty;

        public string DefaultDatabase => "TelbebexHotel";
    }
}
