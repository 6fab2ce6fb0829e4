/*
 * Stores the mod's paint state as one XML file in Unity's persistent data folder, named after the
 * namespace. SaveData holds parallel arrays indexed by part. WriteFile serializes a value to that
 * file and ReadFile deserializes it back as SaveData, and both log failures instead of throwing.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

namespace PaintableHayosiko
{
    public class SaveData
    {
        public Color[] Color;
        /// <summary>
        /// Ten zeros by default, one per painted part, while Color stays null until a save fills
        /// it.
        /// </summary>
        public int[] PaintType = new int[10];
    }

    public class SaveUtility
    {
        static readonly string modName = typeof(SaveUtility).Namespace;
        /// <summary>
        /// With the namespace PaintableHayosiko this resolves to PaintableHayosiko.xml under
        /// persistentDataPath.
        /// </summary>
        static readonly string path = Path.Combine(Application.persistentDataPath, modName + ".xml");

        public static void WriteFile<T>(T value)
        {
            try
            {
                XmlSerializer ser = new XmlSerializer(typeof(T));
                XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                // The empty prefix and namespace pair stops the serializer from writing the
                // default xmlns attributes on the root element.
                ns.Add("", "");

                using StreamWriter stream = new StreamWriter(path);
                XmlWriterSettings settings = new XmlWriterSettings
                {
                    Indent = true,
                    IndentChars = "    ",
                    NewLineOnAttributes = false,
                    OmitXmlDeclaration = true
                };
                XmlWriter writer = XmlWriter.Create(stream, settings);

                ser.Serialize(writer, value, ns);
                writer.Close();
            }
            catch (System.Exception x)
            {
                Debug.LogError(x);
                // Errors go to both the Unity log and the mod console and are not rethrown, so a
                // failed save leaves the previous file as it was or partly written.
                MSCLoader.ModConsole.Error(modName + ": " + x.ToString());
            }
        }

        public static SaveData ReadFile<T>()
        {
            try
            {
                if (File.Exists(path))
                {
                    XmlSerializer ser = new XmlSerializer(typeof(T));
                    using (StreamReader streamReader = new StreamReader(path))
                    using (XmlReader reader = XmlReader.Create(streamReader))
                    {
                        // The file is read as T, but the result is cast to SaveData.
                        return ser.Deserialize(reader) as SaveData;
                    }
                }
                return new SaveData();
            }
            catch (System.Exception x)
            {
                Debug.LogError(x);
                MSCLoader.ModConsole.Error(modName + ": " + x.ToString());
                // A damaged file therefore loads as default data, with every part left unpainted.
                return new SaveData();
            }
        }
    }
}
