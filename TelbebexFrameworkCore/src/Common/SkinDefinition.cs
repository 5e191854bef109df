namespace Telbebex.Framework.Core.Common
{
    /// <summary>
    /// Describes an application skin: an internal one by its resource dictionary Uri, or an external
    /// one by its definition file, assembly and resource dictionary Uri.
    /// </summary>
    public class SkinDefinition
    {
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the resource dictionary Uri of an internal skin.
        /// </summary>
        public string Uri { get; set; }

        /// <summary>
        /// Gets or sets the file name of an external skin's definition file.
        /// </summary>
        public string ExternalSkinDefinition { get; set; }

        /// <summary>
        /// Gets or sets the file name of an external skin's assembly.
        /// </summary>
        public string ExternalSkinAssembly { get; set; }

        /// <summary>
        /// Gets or sets the resource dictionary Uri of an external skin.
        /// </summary>
        public string ExternalSkinUri { get; set; }

        /// <summary>
        /// Gets a value indicating whether the skin comes from an external definition file.
        /// </summary>
        public bool IsExternal
        {
            get { return this.ExternalSkinDefinition != null; }
        }
    }
}
