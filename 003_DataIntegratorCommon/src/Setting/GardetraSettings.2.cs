/*
 * Base for settings objects that are each persisted as one XML file, with subclasses supplying an
 * id (ValueText) and a display name. LoadFromXml deserializes a file into the requested subclass
 * with a cached serializer, retrying short-lived failures, and returns null instead of throwing
 * when reading fails. LoadFromXml_old is a single-attempt variant that buffers the whole text
 * first. WriteToXml serializes the instance with retries, and only after a successful write does
 * it record the change through UpdateConfigVersionForSettingFile.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using System.Threading;
using System.Collections.Generic;
using DataIntegratorCommon.Utils;
using System.Xml;

namespace DataIntegratorCommon.Setting
{
    // XML file serialization base class
    public abstract class GardetraSettings
    {
        /// <summary>
        /// Keeps one XmlSerializer per type, shared across threads. The lock covers both the lookup
        /// and the creation, so concurrent first requests for a type build a single instance.
        /// </summary>
        private static class XmlSerializerCache
        {
            public static XmlSerializer GetSerializer(Type type)
            {
                if (type == null)
                    throw new ArgumentNullException("type");

                lock (_syncRoot)
                {
                    XmlSerializer serializer;
                    if (!_cache.TryGetValue(type, out serializer))
                    {
                        serializer = new XmlSerializer(type);
                        _cache[type] = serializer;
                    }
                    return serializer;
                }
            }

            private static readonly Dictionary<Type, XmlSerializer> _cache = new Dictionary<Type, XmlSerializer>();
            private static readonly object _syncRoot = new object();
        }

        // settings are exists in the server side
        public DateTime LastUpdateTime { get; set; }
        
        /// <summary>
        /// Get-only, so XmlSerializer does not write it. ToString uses it to decide whether the
        /// object has content.
        /// </summary>
        public string ValueText
        {
            get { return this.GetValueText(); }
        }

        public string DisplayText
        {
            get { return this.GetDisplayText(); }
        }

        public abstract string GetDisplayText();

        public abstract string GetValueText();

        /// <summary>
        /// Every failure, including a malformed file, is only printed to the console and yields
        /// null, the same as a missing file.
        /// </summary>
        public static GardetraSettings LoadFromXml_old(string fileName, Type classType)
        {
            GardetraSettings setting = null;

            try
            {
                if (File.Exists(fileName))
                {
                    XmlSerializer serializer = new XmlSerializer(classType);
                    using (FileStream rstr = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)) // 공유 모드 설정
                    {
                        using (TextReader tr = new StreamReader(rstr, new UTF8Encoding(false)))
                        {
                            StringBuilder content = new StringBuilder();
                            string l;
                            while ((l = tr.ReadLine()) != null)
                            {
                                content.AppendLine(l);
                            }
                            TextReader rd2 = new StringReader(content.ToString());
                            setting = (GardetraSettings)serializer.Deserialize(rd2);
                        }
                    }
                }
            }
            catch (Exception ee)
            {
                Console.WriteLine(" LoadXml : " + ee.Message);
            }
            return setting;
        }

        public static GardetraSettings LoadFromXml(string fileName, Type classType)
        {
            if (string.IsNullOrEmpty(fileName))
                throw new ArgumentNullException("fileName");
            if (classType == null)
                throw new ArgumentNullException("classType");

            Exception lastException = null;

            // Makes up to five attempts. A missing file returns null at once without logging, and
            // success returns from inside the loop. Only IOException, XmlException or
            // InvalidOperationException (the wrapper XmlSerializer throws for bad content) lead to
            // another try after 100 ms, so at most four pauses occur.
            for (int attempt = 0; attempt < 5; attempt++)
            {
                try
                {
                    if (!File.Exists(fileName))
                        return null;

                    XmlSerializer serializer = XmlSerializerCache.GetSerializer(classType);
                    using (FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        // DTDs are refused, so a file that declares one fails with XmlException
                        // and is retried and then skipped like any other parse error.
                        XmlReaderSettings readerSettings = new XmlReaderSettings { IgnoreComments = true, IgnoreWhitespace = true, DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                        using (XmlReader xmlReader = XmlReader.Create((Stream)fileStream, readerSettings))
                        {
                            // The as cast yields null when classType is not a GardetraSettings
                            // subtype.
                            return serializer.Deserialize(xmlReader) as GardetraSettings;
                        }
                    }
                }
                catch (Exception ex)
                {
                    lastException = ex;

                    bool retryable = ex is IOException || ex is XmlException || ex is InvalidOperationException;
                    if (!retryable || attempt + 1 >= 5)
                        break;
                }

                Thread.Sleep(100);
            }

            // Reached only after every attempt failed or a non-retryable exception occurred; the
            // caller gets null, not the exception.
            Console.WriteLine("LoadXml Error (" + fileName + ") : " + lastException?.Message);
            DataIntegratorUtils.log.Warn("Configuration file was skipped: " + fileName, lastException);
            return null;
        }

        public void WriteToXml(string xmlFileName, Type classType, string updateAgentID)
        {
            DataIntegratorUtils.CreateDirectoryOfFile(xmlFileName);
            XmlSerializer serializer = new XmlSerializer(classType);
            bool nDone = false;
            int nTry = 0;
            string lastException = string.Empty;
            // Each try recreates and truncates the file. After five failures the last message is
            // thrown as a plain Exception and no version update happens.
            while (!nDone && nTry < 5)
            {
                StreamWriter sw = null;
                try
                {
                    sw = new StreamWriter(xmlFileName, false, new UTF8Encoding(false));
                    serializer.Serialize(sw, this);
                    sw.Close();
                    nDone = true;
                }
                catch (Exception ee)
                {
                    nTry++;
                    lastException = ee.Message;
                    Console.WriteLine(String.Format(" {0} {1} WriteXml : {2}", this.ValueText, this.DisplayText, ee.Message));
                    Thread.Sleep(100);
                }
                finally
                {
                    // Closes the writer when Serialize threw before the Close in the try block.
                    // Closing an already closed writer again has no effect.
                    try { if (sw != null) sw.Close(); } catch { }
                }
            }
            if (!nDone) throw new Exception(lastException);

            // Skipped for UpdateConfigVersionSetting itself. Every other type gets its
            // LastUpdateTime and updateAgentID recorded for this file.
            if (classType != typeof(UpdateConfigVersionSetting))
                DataIntegratorUtils.UpdateConfigVersionForSettingFile(xmlFileName, classType, LastUpdateTime, updateAgentID);
        }

        public override string ToString()
        {
            if (string.IsNullOrEmpty(this.ValueText))
			    return string.Empty;
		    else        
   		        return DataIntegratorUtils.ObjectToString(this);
        }

        /// <summary>
        /// XmlSerializer picks this up by name, so TableInfo and Watermark instances are written
        /// without LastUpdateTime.
        /// </summary>
        public bool ShouldSerializeLastUpdateTime()
        {
            return !(this is DataIntegratorCommon.Database.TableInfo || this is Watermark);
           
        }

    }
}
