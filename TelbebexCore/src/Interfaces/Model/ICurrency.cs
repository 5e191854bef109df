/*
 * A currency with a name, an abbreviation, Rate and Oppositerate decimals and a Morpheme value;
 * ICurrencyDatabaseService returns a default currency and finds a currency by Name.
 */
namespace Telbebex.Core.Interfaces.Model
{
    using Telbebex.Core.Common;

    /// <summary>
    /// Currencies entity class.
    /// </summary>
    /// <codegen path="Currency.ttinclude" ignorewarnings="8655"/>
    public interface ICurrency
    {
        int CurrencyId
        {
            get;
            set;
        }

        string Name
        {
            get;
            set;
        }

        string Description
        {
            get;
            set;
        }

        decimal Rate
        {
            get;
            set;
        }

        decimal Oppositerate
        {
            get;
            set;
        }

        string Abbreviation
        {
            get;
            set;
        }

        Morpheme Morpheme
        {
            get;
            set;
        }

        /// <summary>
        /// IsInitial, UpdateSource and IsUpdateAvailable are read-only here, so the implementing
        /// entity supplies them; among the flags, only IsDeleted can be set through this interface.
        /// </summary>
        bool IsInitial
        {
            get;
        }

        bool IsDeleted
        {
            get;
            set;
        }

        string UpdateSource
        {
            get;
        }

        bool IsUpdateAvailable
        {
            get;
        }
    }
}
