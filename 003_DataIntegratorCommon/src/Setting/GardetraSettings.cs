/*
 * Base for settings objects that are saved as XML files, plus the static load and save routines
 * they share. Loading opens the file with shared access and deserializes it through an
 * XmlSerializer cached per type. TableMappingSetting results are validated, and transient IO or
 * XML errors are retried before the load gives up and returns null. Saving takes one of two
 * routes. A TableMappingSetting is validated, checked by deserializing its own serialized bytes,
 * and written atomically; every other type is serialized straight to the file with retries. Both
 * routes finish by recording the config version for the file, except when classType is
 * UpdateConfigVersionSetting on the direct route.
 */
using DataIntegratorCommon.Database;
using DataIntegratorCommon.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace DataIntegratorCommon.Setting
{
   public abstract class GardetraSettings
   {
      /// <summary>
      /// 最后更新时间 当一个对象被写入XML文件中时，该属性必须保存最后修改的时间
      /// 使用这个属性判断集群需要读取的文件进行
      /// </summary>
      public DateTime LastUpdateTime { get; set; }

      /// <summary>
      /// 对象被序列化到XML文件中的值
      /// </summary>
      public string ValueText
      {
         get
         {
            return GetValueText();
         }
      }

      /// <summary>
      /// 对象在界面上应该显示的值（不必须和序列化到XML文件中的值一样）
      /// </summary>
      public string DisplayText
      {
         get
         {
            return GetDisplayText();
         }
      }
      public abstract string GetDisplayText();
      public abstract string GetValueText();

      /// <summary>
      /// Reads the whole file into memory line by line before deserializing; a missing file, or any
      /// exception (which is only printed to the console), gives null.
      /// </summary>
      public static GardetraSettings LoadFromXml_old(string fileName, Type classType)
      {
         GardetraSettings setting = null;
         try
         {
            if (System.IO.File.Exists(fileName))
            {
               var serializer = new XmlSerializer(classType);
               using (var fs = new FileStream(
                  fileName,
                  FileMode.Open,
                  FileAccess.Read,
                  FileShare.ReadWrite))
               using (TextReader textReader = new StreamReader(fs, new UTF8Encoding(false))) // 设置编码为不带前缀的unicode
               {
                  string line;
                  System.Text.StringBuilder sb = new StringBuilder();
                  while ((line = textReader.ReadLine()) != null)
                  {
                     sb.AppendLine(line);
                  }

                  //最后一次读完了整个文本后，需要依据StringReader方式读
                  TextReader stringTextReader = new StringReader(sb.ToString());
                  setting = (GardetraSettings)serializer.Deserialize(stringTextReader);
               }
            }

         }
         catch (Exception ex)
         {
            Console.WriteLine(" LoadXml : " + ex.Message);
         }

         return setting;
      }
      /// <summary>
      /// Makes up to five attempts, 100 ms apart. A file that vanishes between attempts returns
      /// null rather than failing, and a non-retryable error stops at once. For example, an
      /// IOException on the first two reads and success on the third returns the object after about
      /// 200 ms of sleeping.
      /// </summary>
      public static GardetraSettings LoadFromXml(string fileName, Type classType)
      {
         if (string.IsNullOrEmpty(fileName))
         {
            throw new ArgumentNullException("fileName");
         }
         if (classType == null)
         {
            throw new ArgumentNullException("classType");
         }

         // Kept so the final log entry reports the error from the last attempt.
         Exception lastError = null;
         for (int attempt = 0; attempt < 5; attempt++)
         {
            try
            {
               if (!System.IO.File.Exists(fileName))
               {
                  return null;
               }

               XmlSerializer serializer = XmlSerializerCache.GetSerializer(classType);
               using (FileStream fs = new FileStream(
                  fileName,
                  FileMode.Open,
                  FileAccess.Read,
                  // Mapping files are rewritten by atomic replace during autosave.
                  // Keep direct reads loadable and rely on write-version rechecks to discard
                  // a read that crossed a concurrent replacement.
                  classType == typeof(TableMappingSetting)
                     ? FileShare.ReadWrite | FileShare.Delete
                     : FileShare.ReadWrite))
               {
                  // DTDs are refused and no external resolver is used, so a document with a
                  // DOCTYPE fails with XmlException, which IsRetryableXmlReadError treats as
                  // retryable.
                  XmlReaderSettings readerSettings = new XmlReaderSettings();
                  readerSettings.IgnoreComments = true;
                  readerSettings.IgnoreWhitespace = true;
                  readerSettings.DtdProcessing = DtdProcessing.Prohibit;
                  readerSettings.XmlResolver = null;

                  using (XmlReader reader = XmlReader.Create(fs, readerSettings))
                  {
                     // The as cast yields null when the root deserializes to a type not derived
                     // from GardetraSettings; that null is returned without a retry.
                     GardetraSettings setting = serializer.Deserialize(reader) as GardetraSettings;
                     if (setting is TableMappingSetting mapping)
                     {
                        // A validation failure that is not an IO or XML exception ends the retry
                        // loop, and the method logs it and returns null.
                        ColumnValueRuntime.ValidateMapping(mapping);
                     }
                     return setting;
                  }
               }
            }
            catch (Exception ex)
            {
               lastError = ex;
               // Stops on the fifth failure or on any non-retryable error; the sleep is skipped in
               // both cases.
               if (!IsRetryableXmlReadError(ex) || attempt + 1 >= 5)
               {
                  break;
               }
               System.Threading.Thread.Sleep(100);
            }
         }

         // Only failure paths reach this point, since every success and every missing-file case
         // returns inside the loop.
         Console.WriteLine("LoadXml Error (" + fileName + ") : " + (lastError != null ? lastError.Message : null));
         DataIntegratorUtils.log.Warn("Configuration file was skipped: " + fileName, lastError);
         return null;
      }

      /// <summary>
      /// XmlSerializer reports read errors wrapped in InvalidOperationException, so the chain is
      /// unwrapped while such wrappers have an inner exception. An InvalidOperationException around
      /// an XmlException counts as retryable; a bare InvalidOperationException does not.
      /// </summary>
      private static bool IsRetryableXmlReadError(Exception error)
      {
         while (error is InvalidOperationException && error.InnerException != null)
         {
            error = error.InnerException;
         }

         return error is IOException || error is XmlException;
      }

      /// <summary>
      /// Keeps one serializer per type, created on first request. The lock makes lookup and
      /// insertion one step across threads, so concurrent loads of the same type share one
      /// instance.
      /// </summary>
      private static class XmlSerializerCache
      {
         private static readonly Dictionary<Type, XmlSerializer> _cache = new Dictionary<Type, XmlSerializer>();
         private static readonly object _syncRoot = new object();

         public static XmlSerializer GetSerializer(Type type)
         {
            if (type == null)
            {
               throw new ArgumentNullException("type");
            }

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
      }
      /// <summary>
      /// Writes this object to xmlFileName as classType, then records the config version using
      /// LastUpdateTime and updateAgentID.
      /// </summary>
      public void WriteToXml(string xmlFileName, Type classType, string updateAgentID)
      {
         if (this is TableMappingSetting mapping)
         {
            // The mapping is validated before serializing and again on the bytes read back, so the
            // file is written only if its exact serialized form deserializes into a valid mapping.
            ColumnValueRuntime.ValidateMapping(mapping, true);
            byte[] bytes = AtomicSettingsFile.Serialize(mapping);
            using (MemoryStream stream = new MemoryStream(bytes))
            {
               ColumnValueRuntime.ValidateMapping((TableMappingSetting)new XmlSerializer(typeof(TableMappingSetting)).Deserialize(stream), true);
            }
            // An IOException on attempts one to four sleeps 100 ms and retries. The fifth is not
            // caught by the filter and propagates, which also skips the version update.
            for (int attempt = 0; ; attempt++)
            {
               try
               {
                  AtomicSettingsFile.WriteBytes(xmlFileName, bytes, false);
                  break;
               }
               catch (IOException) when (attempt + 1 < 5)
               {
                  System.Threading.Thread.Sleep(100);
               }
            }
            DataIntegratorUtils.UpdateConfigVersionForSettingFile(xmlFileName, classType, this.LastUpdateTime, updateAgentID);
            return;
         }

         // Direct route: a StreamWriter truncates and rewrites the target file, with up to five
         // attempts.
         DataIntegratorUtils.CreateDirectoryOfFile(xmlFileName);
         XmlSerializer serializer = new XmlSerializer(classType);
         bool success = false;
         int nRetry = 0;
         string strErr = string.Empty;
         while (!success && nRetry < 5)
         {
            StreamWriter myWriter = null;
            try
            {
               myWriter = new StreamWriter(xmlFileName, false, new UTF8Encoding(false));
               serializer.Serialize(myWriter, this);
               myWriter.Close();
               success = true;
            }
            catch (Exception ex)
            {
               // Any exception counts as a failed attempt; after five, the message of the last one
               // is thrown.
               nRetry++;
               strErr = ex.Message;
               Console.WriteLine(string.Format(" {0} {1} WriteXml : {2}", this.ValueText, this.DisplayText, ex.Message));
               System.Threading.Thread.Sleep(100);
            }
            finally
            {
               // Closing in finally releases the file handle when Serialize throws; after a
               // success the writer is already closed, and errors from this Close are swallowed.
               try
               {
                  if (myWriter != null)
                  {
                     myWriter.Close();
                  }
               }
               catch
               {
               }
            }
         }

         if (!success)
         {
            throw new Exception(strErr);
         }

         // An UpdateConfigVersionSetting written on this route is not followed by a version
         // update.
         if (classType != typeof(UpdateConfigVersionSetting))
         {
            DataIntegratorUtils.UpdateConfigVersionForSettingFile(xmlFileName, classType, this.LastUpdateTime, updateAgentID);
         }
      }

      /// <summary>
      /// 打印调试Log信息的时候需要（可避免 object.ToString()的默认值：类型全名）
      /// </summary>
      /// <returns></returns>
      public override string ToString()
      {
         // An empty ValueText makes the whole text form empty instead of the formatted object.
         return string.IsNullOrEmpty(this.ValueText) ? string.Empty : DataIntegratorUtils.ObjectToString(this);
      }

      /// <summary>
      /// Follows XmlSerializer's ShouldSerialize convention: TableInfo and Watermark objects are
      /// written without LastUpdateTime.
      /// </summary>
      public bool ShouldSerializeLastUpdateTime()
      {
         return !(this is TableInfo || this is Watermark);
      }
   }
}
