/*
 * Turns language XML into ParsedPackage data, builds Language objects from those packages and
 * keeps them in a static registry keyed by language code. XMLToParsedPackage writes a
 * "LanguageCode" value and a "Strings" value holding a packet of reference-name/text pairs, which
 * the Language constructor reads back. LanguageManager.StaticInit must run before any other
 * manager call, because it creates the dictionary and takes the current code from the current
 * culture. Lookups fall back from the current language to "en", then to a "$"-prefixed reference
 * code.
 */
namespace Kraken.Core.Language
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using Assets.PackageData;
    using ErrorManagement;
    using ErrorManagement.Exceptions;
    using OpenTK;

    /// <summary>
    /// Contains information about each language
    /// </summary>
    public class Language
    {
        /// <summary>
        /// The constructor does not check this name; it only reads the package values.
        /// </summary>
        internal const string PARSEDPACKAGENAME = "Language";
        
        /// <summary>
        /// The Language Code (ISO 639-1) for this language
        /// </summary>
        public string LanguageCode { get; }
        
        /// <summary>
        /// The Localised Text for this language
        /// </summary>
        public Dictionary<string, string> Text { get; }

        /// <summary>
        /// Values are read in order and unknown keys are ignored; a repeated "LanguageCode"
        /// overwrites the earlier one.
        /// </summary>
        internal Language(ParsedPackage package)
        {
            this.Text = new Dictionary<string, string>();

            foreach (Tuple<string, object> v in package.Values)
            {
                switch (v.Item1)
                {
                    case "LanguageCode":
                        this.LanguageCode = (string) v.Item2;
                        break;
                    case "Strings":
                        // The "Strings" value is the serialized packet built by
                        // XMLToParsedPackage, turned back into a package here.
                        ParsedPackage strings = ((Sbatman.Serialize.Packet)v.Item2).ToParsedPackage();
                        
                        foreach (Tuple<string, object> stringValue in strings.Values)
                        {
                            // A repeated reference name throws; the message shows a null code if
                            // "Strings" came before "LanguageCode", though XMLToParsedPackage adds
                            // the code first.
                            if (this.Text.ContainsKey(stringValue.Item1))
                            {
                                throw new ArgumentException("The ReferenceName " + stringValue.Item1 + " already exists for language " + this.LanguageCode);
                            }

                            this.Text.Add(stringValue.Item1, (string)stringValue.Item2);
                        }

                        break;
                }
            }

            // Checked after the loop so the order of values does not matter; a missing or empty
            // code rejects the whole package.
            if(string.IsNullOrEmpty(this.LanguageCode))
                throw new BadLayoutXML("The language you are trying to load does not have a LanguageCode!");
        }

        /// <summary>
        /// Gets a string based on the reference code passed
        /// </summary>
        public bool GetString(string referenceCode, out string text)
        {
            // Returns false and sets text to null when the reference code is absent.
            return this.Text.TryGetValue(referenceCode, out text);
        }

        /// <summary>
        /// Every child element becomes one string whatever its element name; duplicate
        /// ReferenceNames are not caught here and only throw later in the Language constructor.
        /// </summary>
        public static ParsedPackage XMLToParsedPackage(XElement node)
        {
            ParsedPackage package = new ParsedPackage(PARSEDPACKAGENAME);

            // have a code attr
            if (node.Attribute("Code") == null)
                throw new BadLayoutXML("The language specified does not have a Code attribute!");
            // The attribute is known to exist here, but an empty Code passes and is rejected by
            // the Language constructor instead.
            string languageCode = node.Attribute("Code")?.Value;
            package.Values.Add(new Tuple<string, object>("LanguageCode", languageCode));
            
            // The strings are packed into their own package, then into a packet, so they travel as
            // a single value.
            ParsedPackage strings = new ParsedPackage("Strings");
            // go throught the stings:
            foreach (XElement element in node.Elements())
            {
                if (element.Attribute("ReferenceName") == null)
                    throw new BadLayoutXML("The string element for language " + languageCode + " does not have a ReferenceName");
                string stringRef = element.Attribute("ReferenceName")?.Value;
                string text = element.Value;
                strings.Values.Add(new Tuple<string, object>(stringRef, text));
            }

            package.Values.Add(new Tuple<string, object>("Strings", strings.ToPacket()));

            return package;
        }
    }

    /// <summary>
    /// A class to manage all current languages and return language specific data
    /// </summary>
    public static class LanguageManager
    {
        /// <summary>
        /// The default language to be returned. this is en for english
        /// </summary>
        private const string DEFAULT_LANGUAGE = "en";

        /// <summary>
        /// The current loaded language code
        /// </summary>
        private static string _LanguageCode;
        
        /// <summary>
        /// The current loaded language object
        /// </summary>
        private static Dictionary<string, Language> _Language;
        
        /// <summary>
        /// Initiates the language manager
        /// </summary>
        public static void StaticInit()
        {
            // Calling this again discards every loaded language.
            _Language = new Dictionary<string, Language>();
            // Example: a French culture gives "fr"; nothing in this class changes the code
            // afterwards.
            _LanguageCode = System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
        }

        /// <summary>
        /// Loads a language file which you pass in to KrakenEngine
        /// </summary>
        public static void LoadLanguage(ParsedPackage language)
        {
            // The constructor throws on a missing code before the duplicate check runs.
            Language temp = new Language(language);
            // Loading a code twice throws instead of replacing; call RemoveLanguage first.
            if(_Language.ContainsKey(temp.LanguageCode))
                throw new ArgumentException("The language " + temp.LanguageCode + " already exists in the LanguageManager");
            _Language.Add(temp.LanguageCode, temp);
        }

        /// <summary>
        /// Returns the language text based on teh reference provided
        /// </summary>
        public static string GetString(string referenceCode)
        {
            // Example: current "fr" lacking "Title" logs a warning, tries "en", and if that also
            // fails logs an error and returns "$Title".
            if (_Language.ContainsKey(_LanguageCode))
            {
                if (_Language[_LanguageCode].GetString(referenceCode, out string returnString))
                    return returnString;
                Logger.Log(Logger.LogType.WARNING ,"Reference code " + referenceCode + " could not be found for language code " + _LanguageCode + " - defaulting to English");
            }
            else
            {
                Logger.Log(Logger.LogType.WARNING, "The language " + _LanguageCode + " does not have any text defined - defaulting to English");
            }

            // Skipped when the current code is already "en", since that language was just
            // searched.
            if (_LanguageCode != DEFAULT_LANGUAGE && _Language.TryGetValue(DEFAULT_LANGUAGE, out Language defaultLanguage) && defaultLanguage.GetString(referenceCode, out string english))
                return english;
            
            Logger.Log(Logger.LogType.ERROR, "The given reference code " + referenceCode + " is not found for the given language: " + _LanguageCode);
            // The "$" prefix makes missing text visible on screen rather than blank.
            return "$" + referenceCode;
        }

        /// <summary>
        /// Keys come from the English set, but each value is resolved through GetString, so the
        /// current language wins with English fallback; a null predicate keeps every key.
        /// </summary>
        public static string[] GetStrings(Func<string, bool> keyPredicate = null)
        {
            if (_Language.ContainsKey(DEFAULT_LANGUAGE))
            {
                return _Language[DEFAULT_LANGUAGE].Text.Where(pair => keyPredicate?.Invoke(pair.Key) ?? true)
                    .Select(keyValuePair => GetString(keyValuePair.Key)).ToArray();
            }

            // With no English loaded the result is one empty string, not an empty array.
            return new string[]{""};
        }

        /// <summary>
        /// Removes a language from the language manager
        /// </summary>
        public static void RemoveLanguage(string langCode)
        {
            // Removing the current language makes GetString fall back to English.
            if (_Language.ContainsKey(langCode))
            {
                _Language.Remove(langCode);
            }
            else
            {
                Logger.Log(Logger.LogType.WARNING, "Cannot Remove Language: " + langCode + " as it is not present in the manager");
            }
        }
    }
}
