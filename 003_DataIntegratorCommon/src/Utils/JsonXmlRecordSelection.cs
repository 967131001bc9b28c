/*
 * Finds which element of JSON or XML data holds the records, as a dotted path whose element count
 * equals the selected depth, and then finds or counts those records. A path already stored in
 * settings is checked and used as it is. Otherwise one is searched for by element name and depth,
 * first in saved structure text and then in the live data, and exactly one distinct path must
 * match. CountJsonRecords reads raw JSON text and walks the path level by level; arrays add no
 * level, and each array item counts as one record.
 */
using DataIntegratorCommon.Properties; using DataIntegratorCommon.Setting; using DataIntegratorCommon.Common.TreeNode; using Newtonsoft.Json; using System.IO; using Newtonsoft.Json.Linq; using System; using System.Collections.Generic; using System.Linq;
namespace DataIntegratorCommon.Utils {
public static class JsonXmlRecordSelection {
 static InvalidDataException Error(string key) => new InvalidDataException(Resources.ResourceManager.GetString(key));
 public static bool IsXmlText(string text) => text.TrimStart().StartsWith("<",StringComparison.Ordinal);
 public static TreeNodeData SavedStructure(string text) { if(string.IsNullOrWhiteSpace(text)) return null; return IsXmlText(text) ? DataIntegratorCommon.Utils.DataIntegratorUtils.GetXmlTreeNodeDataStructureFromString(text) : DataIntegratorCommon.Utils.DataIntegratorUtils.GetJsonTreeNodeDataStructureFromString(text); }
 /// <summary>
 /// Take(2) is enough to tell the cases apart: no path means missing and two different paths mean
 /// ambiguous, while repeats of one path collapse to one answer.
 /// </summary>
 static string UniquePath(IEnumerable<string> paths) { var values=paths.Distinct(StringComparer.Ordinal).Take(2).ToList(); if(values.Count==0) throw Error("SelectedRecordMissing"); if(values.Count!=1) throw Error("SelectedRecordAmbiguous"); return values[0]; }
 /// <summary>
 /// "." stands for the root and is accepted only at depth 0; any other path needs exactly depth
 /// elements ending in the name, so "orders.order" fits name "order" at depth 2.
 /// </summary>
 static void ValidatePath(string path,string name,int depth){ if(path=="."){if(depth!=0) throw Error("SelectedRecordInvalidPath"); return;}
  var p=TreeNodeData.ParsePathElements(path); if(p==null || p.Count!=depth || p.LastOrDefault()!=name) throw Error("SelectedRecordInvalidPath");}
 public static string ResolvePath(TreeNodeData root,string name,int depth,string path,string savedStructure=null){
  if(string.IsNullOrWhiteSpace(name)) throw Error("SelectedRecordRequired");
  if(!string.IsNullOrEmpty(path)){ValidatePath(path,name,depth);return path;}
  TreeNodeData source=SavedStructure(savedStructure) ?? root; if(source==null) throw Error("SelectedRecordMissing");
  return UniquePath(source.FindMultiTreeNodeDataByName(source,name,depth).Select(node=>node.GetRelativePath(source)));
 }
 public static List<TreeNodeData> FindRecords(TreeNodeData root,string name,int depth,string path,string savedStructure=null,bool allowEmpty=false){
  path=ResolvePath(root,name,depth,path,savedStructure); var result=root.FindAllByRelativePath(path);
  // No records is accepted when the saved structure still holds the path, since the data may
  // simply be empty this time; only a path known to neither throws.
  if(result.Count==0 && !allowEmpty){var saved=SavedStructure(savedStructure); if(saved==null || saved.FindByRelativePath(path)==null) throw Error("SelectedRecordMissing");}
  return result; }
 static void CollectJsonPaths(JToken token,string path,int depth,string name,int targetDepth,List<string> paths){
  // Arrays add no path level: each item is searched with the same path and depth, as
  // CountJsonRecords flattens arrays.
  if(token is JArray a){foreach(var child in a) CollectJsonPaths(child,path,depth,name,targetDepth,paths);return;}
  var o=token as JObject; if(o==null)return;
  foreach(var p in o.Properties()){
   var childPath=(path.Length==0?"":path+".")+TreeNodeData.EncodePathElement(p.Name);
   // Recursion continues past a match, but only matches at the target depth are kept.
   if(p.Name==name && depth+1==targetDepth) paths.Add(childPath); CollectJsonPaths(p.Value,childPath,depth+1,name,targetDepth,paths);}
 }
 static IEnumerable<JToken> ObjectsAtLevel(JToken token){ if(token is JArray array) foreach(var child in array) foreach(var item in ObjectsAtLevel(child)) yield return item; else yield return token; }
 public static int CountJsonRecords(string text,JsonSetting setting,out string path){
  if(setting==null || string.IsNullOrWhiteSpace(setting.SelectedXmlElementName)) throw Error("SelectedRecordRequired");
  // Dates stay as strings, and any token other than a comment after the first value is rejected. A
  // root that is not an object is wrapped as property "Data", so a top-level array is reached by
  // path "Data" at depth 1.
  JToken token; try{using(var reader=new JsonTextReader(new StringReader(text))){reader.DateParseHandling=DateParseHandling.None;token=JToken.ReadFrom(reader);while(reader.Read()) if(reader.TokenType!=JsonToken.Comment) throw Error("SelectedRecordInvalidResponse");}}catch(JsonException x){throw new InvalidDataException(Resources.ResourceManager.GetString("SelectedRecordInvalidResponse"),x);} if(!(token is JObject))token=new JObject(new JProperty("Data",token));path=setting.SelectedXmlElementPath;
  if(string.IsNullOrEmpty(path)){var saved=SavedStructure(setting.JsonStructureFileContent); if(saved!=null) path=ResolvePath(saved,setting.SelectedXmlElementName,setting.SelectedXmlElementDepth,null); else{
   if(setting.SelectedXmlElementDepth==0) path="."; else {var paths=new List<string>(); CollectJsonPaths(token,"",0,setting.SelectedXmlElementName,setting.SelectedXmlElementDepth,paths); path=UniquePath(paths);}}}
  ValidatePath(path,setting.SelectedXmlElementName,setting.SelectedXmlElementDepth);
  var current=new List<JToken>{token}; if(path!="."){foreach(var element in TreeNodeData.ParsePathElements(path)){
   // An empty array at a level means no records, so 0 is returned instead of an error.
   var levelItems=current.SelectMany(ObjectsAtLevel).ToList(); if(levelItems.Count==0) return 0;
   current=levelItems.OfType<JObject>().Select(o=>o.Property(element,StringComparison.Ordinal)?.Value).Where(value=>value!=null).ToList(); if(current.Count==0) throw Error("SelectedRecordMissing");}}
  if(current.Any(value=>value.Type==JTokenType.Null||value.Type==JTokenType.Undefined)) throw Error("SelectedRecordMissing");
  // Each item of a final array is one record and a lone object is one, so {"a":[{},{}]} with path
  // "a" gives 2.
  return current.SelectMany(ObjectsAtLevel).Count();
 }
}}
