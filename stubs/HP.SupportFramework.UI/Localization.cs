// Stand-in for the vendor's Support Framework (not the vendor's code): the common strings,
// read from the en-US string table that this assembly carries.
using System.Xml;

namespace IXVEVO.SupportFramework.Localization
{
    public class Translations
    {
        public static Translations Instance { get; } = new Translations();

        private readonly XmlDocument table = new XmlDocument();

        private Translations()
        {
            using (var stream = typeof(Translations).Assembly.GetManifestResourceStream("CommonStrings.xml"))
            {
                table.Load(stream);
            }
        }

        /// <summary> The string for the key; the key itself where the table has none. </summary>
        public string GetTranslationFromKey(string key)
        {
            XmlNode node = table.DocumentElement.SelectSingleNode(key);
            return node == null ? key : node.InnerText;
        }
    }
}
