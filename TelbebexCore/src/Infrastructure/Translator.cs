using Telbebex.Core.Common.Constants;
using Telbebex.Core.Resources;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;

namespace Telbebex.Core.Infrastructure
{
	public class Translator
	{
		public CultureInfo Culture
		{
			get { return Thread.CurrentThread.CurrentUICulture; }
			set
			{
				// Changing the culture rebuilds that culture's dictionary before listeners are
				// told.
				if (value != Thread.CurrentThread.CurrentUICulture)
				{
					Thread.CurrentThread.CurrentUICulture = (CultureInfo)value;
					this.InitDictionary(value);

					if (this.CultureChanged != null)
						this.CultureChanged(this, EventArgs.Empty);
				}
			}
		}

		public static Dictionary<string, string> DicResources
		{
			// Throws KeyNotFoundException if the current culture's dictionary was never built.
			get { return Current.dicResources[Current.Culture.Name]; }
		}

		public Type ProductResourceType
		{
			get { return this.productResourceType; }
			set
			{
				if (value != this.productResourceType)
				{
					this.productResourceType = value;
					// Rebuilds using the current culture so product overrides apply at once.
					this.InitDictionary(this.Culture);
				}
			}
		}

		public Stream XsdSchema
		{
			get { return Assembly.GetExecutingAssembly().GetManifestResourceStream(@"Telbebex.Core.Resources.Dictionary.xsd"); }
		}
		private Stream EmbeddedXmlFile
		{
			get { return Assembly.GetExecutingAssembly().GetManifestResourceStream(@"Telbebex.Core.Resources.Dictionary.xml"); }
		}

		private XElement allProductsDictionaryXmlElement;
		private XElement currentProductDictionaryXmlElement;
		private Type productResourceType;

		private event EventHandler CultureChanged;

		public void InitXmlDictionaryElements(string productName, XDocument xmlDoc)
		{
			// With no document given, the embedded Dictionary.xml is used; a missing
			// TranslationDictionaries root or Product attribute throws here.
			XDocument xDoc = xmlDoc ?? XDocument.Load(this.EmbeddedXmlFile);

			//Достъпи всички <Dictionary Product="All"> елементи
			allProductsDictionaryXmlElement = xDoc.Element("TranslationDictionaries").Elements("Dictionary").FirstOrDefault(
				e => e.Attribute("Product").Value == "All");

			//Достъпи <Dictionary Product="..."> елемента на текущия продукт
			currentProductDictionaryXmlElement = xDoc.Element("TranslationDictionaries").Elements("Dictionary").FirstOrDefault(
				e => e.Attribute("Product").Value == productName);

			//Оттук нататък не се налага да държим XML-a в памет като променлива!
			xDoc = null;
			xmlDoc = null;
		}

		public void InitDictionary(CultureInfo cultureInfo)
		{
			//Премахваме стария речник за културата, ако има такъв
			Dictionary<string, string> dicResTemp = null;
			// Any existing dictionary for this culture is dropped first, so a failed rebuild
			// leaves no entry at all.
			if (dicResources.TryGetValue(cultureInfo.Name, out dicResTemp))
			{
				dicResources.Remove(cultureInfo.Name);
			}
			dicResTemp = new Dictionary<string, string>();

			//Първо зареждаме основните ресурси от библиотеката!
			Dictionary<string, string> mainResDict = ResourcesHelper.GetResourceSet(typeof(Dictionary));
			// If base resources cannot be read, the culture gets no dictionary and GetString
			// reports keys as missing.
			if (mainResDict == null)
				return;

			foreach (var v in mainResDict)
			{
				dicResTemp.Add(v.Key, v.Value);
			}

			// Without a product resource type the dictionary is not stored; XML and system entries
			// are skipped too.
			if (this.productResourceType == null)
				return;

			//После зареждаме ресурсите от продукта!
			mainResDict = ResourcesHelper.GetResourceSet(this.productResourceType);
			if (mainResDict == null)
				return;

			// Order sets precedence: base resources, then product resources, then shared XML, then
			// product XML, then system items; later sources overwrite earlier keys.
			foreach (var v in mainResDict)
			{
				if (dicResTemp.ContainsKey(v.Key))
					dicResTemp[v.Key] = v.Value;
				else
					dicResTemp.Add(v.Key, v.Value);
			}

			//Зареждане на общи езици
			LoadXmlResources(dicResTemp, allProductsDictionaryXmlElement, cultureInfo);

			//Зареждане на езиците на конкретния продукт
			LoadXmlResources(dicResTemp, currentProductDictionaryXmlElement, cultureInfo);

			//Зареждаме м`ястени за машина стойности
			LoadInternalSystemItems(dicResTemp);

			// Guards against a dictionary added for this culture during the rebuild.
			if (!dicResources.Any(kvp => kvp.Key.SequenceEqual(cultureInfo?.Name)))
			{
				dicResources.Add(cultureInfo.Name, dicResTemp);
			}
		}

		/// <summary>
		/// Зареждане XML ресурси за AllProducts или конкретен Product.
		/// </summary>
		/// <param name="localDict"></param>
		/// <param name="dictionaryElement"></param>
		/// <param name="culture"></param>
		void LoadXmlResources(Dictionary<string, string> localDict, XElement dictionaryElement, CultureInfo culture)
		{
			if (dictionaryElement == null)
				return;

			//Инициализира речника.
			foreach (XElement dataElement in dictionaryElement.Elements("Data"))
			{
				XElement valuesElement = dataElement.Element("Values");
				if (valuesElement == null)
					continue;

				// Language matching is case-insensitive against the full culture name, e.g.
				// "en-US" does not match a Value with Lang="en".
				XElement valueElement = valuesElement.Elements("Value").FirstOrDefault(e => e.Attribute("Lang").Value.ToLower() == culture.Name.ToLower());

				if (valueElement == null)
					continue;

				string key = dataElement.Attribute("Key").Value;
				string value = valueElement.Value;
				if (localDict.ContainsKey(key))
				{
					localDict[key] = value;
				}
				else
				{
					localDict.Add(key, value);
				}
			}
		}

		/// <summary>
		/// Добавя в останалите езикови съобщения и интервална информация, която е системна, т.е. няма нужда да се превежда!
		/// </summary>
		/// <param name="localDict"></param>
		private void LoadInternalSystemItems(Dictionary<string, string> localDict)
		{
			// Date formats come from the thread's CurrentCulture, not the UI culture this
			// dictionary is built for.
			DateTimeFormatInfo dateInfo = CultureInfo.CurrentCulture.DateTimeFormat;

			//Форматите за дата и час се добавят в речника, за да не се налага преводача да ги задава
			if (localDict.ContainsKey(TranslatorSystemConstants.ShortDateFormat))
			{
				localDict[TranslatorSystemConstants.ShortDateFormat] = dateInfo.ShortDatePattern;
			}
			else
			{
				localDict.Add(TranslatorSystemConstants.ShortDateFormat, dateInfo.ShortDatePattern);
			}

			if (localDict.ContainsKey(TranslatorSystemConstants.ShortTimeFormat))
			{
				localDict[TranslatorSystemConstants.ShortTimeFormat] = dateInfo.ShortTimePattern;
			}
			else
			{
				localDict.Add(TranslatorSystemConstants.ShortTimeFormat, dateInfo.ShortTimePattern);
			}

			if (localDict.ContainsKey(TranslatorSystemConstants.DateSeparator))
			{
				// The separator is fixed to "." whatever the culture.
				localDict[TranslatorSystemConstants.DateSeparator] = ".";
			}
			else
			{
				localDict.Add(TranslatorSystemConstants.DateSeparator, ".");
			}
		}

		public void InitProductResourceType()
		{
			ProductResourceType = typeof(Dictionary);
		}

		/// <summary>
		/// Base resources with no culture suffix are treated as this culture.
		/// </summary>
		readonly CultureInfo invariantLanguageCulture = new CultureInfo("bg");

		Dictionary<string, Dictionary<string, string>> dicResources = new Dictionary<string, Dictionary<string, string>>();

		static Translator current;

		/// <summary>
		/// Lazily created singleton; creation is not synchronised across threads.
		/// </summary>
		public static Translator Current
		{
			get
			{
				if (current == null)
				{
					current = new Translator();
				}
				return current;
			}
		}

		public static string GetString(string key)
		{
			return GetString(key, Current.Culture);
		}

		/// <summary>
		/// Извлича стойността на ключ ог речника и я поставя във формата
		/// Примерно: format='Фирма "{0}"'  => result = 'Фирма "123456789"'
		/// </summary>
		/// <param name="key"></param>
		/// <param name="format"></param>
		/// <returns></returns>
		public static string GetString(string key, string format)
		{
			// The translated text fills {0} in format, e.g. key value "123456789" gives 'Фирма
			// "123456789"'.
			return String.Format(format, GetString(key));
		}

		/// <summary>
		/// Извлича стойността на ключ от речника за зададената култура!
		/// </summary>
		/// <param name="key"></param>
		/// <param name="cultureInfo"></param>
		/// <returns></returns>
		public static string GetString(string key, CultureInfo cultureInfo)
		{
			string result = null;

			Dictionary<string, string> dicResources = null;
			if (!Current.dicResources.TryGetValue(cultureInfo.Name, out dicResources))
			{
				//Ако нямаме речник за избраната култура просто зареждаме стойностите за новата култура!
				Current.InitDictionary(cultureInfo);
			}


			if (Current.dicResources.ContainsKey(cultureInfo.Name))
			{
				Current.dicResources[cultureInfo.Name].TryGetValue(key, out result);
			}

			if (result == null)
			{
				// Missing keys produce visible text such as "btnSave is missing!" instead of null.
				result = String.Format("{0} is missing!", key);
			}

			return result;
		}

		IEnumerable<CultureInfo> GetAvailableExternalCultures()
		{
			try
			{
				// Any missing element or invalid language name yields an empty list instead of an
				// error.
				return (from e in currentProductDictionaryXmlElement.Element("Languages").Elements("Language")
						select new CultureInfo(e.Value)).Distinct();
			}
			catch
			{
				return new List<CultureInfo>();
			}
		}

		public IEnumerable<CultureInfo> AvailableCultures()
		{
			var resourceType = this.ProductResourceType;
			return
				(from a in resourceType.Assembly.GetManifestResourceNames()
				 where a.StartsWith(resourceType.FullName)
				 select GetCultureByResourceName(a))
				.Concat(GetAvailableExternalCultures())
				.Distinct();
		}

		private CultureInfo GetCultureByResourceName(string fullResourceName)
		{
			string[] str = fullResourceName.Split('.');
			// The second-to-last dot segment is the culture, e.g. "X.Dictionary.en.resources"
			// gives "en"; a name with one segment throws.
			string s1 = str[str.Count() - 2];
			if (s1 == "Dictionary")
			{
				//Това е основен ресурс. Трябва да върнем Invariant Language (в случая bg)
				return this.invariantLanguageCulture;
			}
			else if (IsValidCultureName(s1))
			{
				return new CultureInfo(s1);
			}
			else
			{
				return this.invariantLanguageCulture;
			}
		}

		//Ресурс файловете могат да се именуват с имена на файлове несъотвепстващи на кода за Култура или Език. Това е доста често за Product ReesourceSet-и
		private static bool IsValidCultureName(string cultureName)
		{
			try
			{
				CultureInfo cultureInfo = new CultureInfo(cultureName);
			}
			catch
			{
				return false;
			}

			return true;
		}
	}
}
