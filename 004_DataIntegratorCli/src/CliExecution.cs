/*
 * Runs a table mapping once per request ID and keeps one JSON execution record per request under
 * Runtime/ai-executions, which Show and List read back. Run resolves the mapping and, in AI mode,
 * checks it. It then writes the record as running, drives the worker and rewrites the record with
 * the outcome. A repeated request ID replays the stored record instead of running again. Show also
 * gathers execution log XML files whose operation ID matches the record.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Setting;
using DataIntegratorCommon.Utils;
namespace DataIntegratorCli {
internal static class CliExecution {
 /// <summary>
 /// Applies the simple-mapping check only to a mapping that already exists; with existing false
 /// nothing is checked.
 /// </summary>
 internal static void EnsureSimpleForUpdate(TableMappingSetting m, bool existing){ if(existing) EnsureSimple(m); }
 /// <summary>
 /// Throws code 9 when any listed flag is set, the select mode is not Table, or the update mode is
 /// neither Append nor Merge.
 /// </summary>
 internal static void EnsureSimple(TableMappingSetting m){ if(m.HaveInputMapping||m.HavePreprocessorSource||m.HavePostprocessorSource||m.HavePreprocessorTarget||m.HavePostprocessorTarget||m.HaveProcessorOnSuccess||m.HaveProcessorOnFailure||m.HaveProcessorOnNoData||m.HaveSqlExecutionProcessorBeforeLoadingData||m.KeepStagingTable||m.CreateStagingTableAsTempTable||m.KeepStagingTableDataBeforeLoadingData||m.SelectMode!=DataIntegratorCommon.Common.CommonEnums.SelectTableMode.Table||(m.UpdateMode!=DataIntegratorCommon.Common.CommonEnums.DataUpdateMode.Append&&m.UpdateMode!=DataIntegratorCommon.Common.CommonEnums.DataUpdateMode.Merge)) throw new CliException("UNSUPPORTED_FEATURE","この操作で扱えるMappingは、前後処理・入力Mapping・ステージングの保持／一時テーブル設定がなく、抽出方式がTable、更新方式がAppendまたはMergeのものです。Mappingの設定を確認してください。",9); }
 /// <summary>
 /// The request ID is hashed into the file name, so each request ID has one record file that Show
 /// can open directly.
 /// </summary>
 static string RecordPath(CliContext ctx,string id)=>Path.Combine(ctx.Root,"Runtime","ai-executions",CliFiles.HashText(id)+".json");
 /// <summary>
 /// Reports only the last operation ID, since the worker's ID is stored both before and after
 /// CopyData.
 /// </summary>
 static object View(ExecutionRecord record)=>new {OperationId=record.OperationIds.LastOrDefault(),record.MappingId,record.MappingName,record.SelectorHash,record.SettingsHash,record.State,record.StartedAt,record.FinishedAt};
 /// <summary>
 /// With an id argument only MappingID is compared and name is ignored. No match throws code 2, and
 /// several matches throw code 3 listing each candidate's ID, name and group so the caller can
 /// retry by ID.
 /// </summary>
 internal static TableMappingSetting Resolve(CliContext ctx,CliArguments a){ a.Selector(); var candidates=ctx.ReadList<TableMappingSetting>("Mapping").Where(x=>a.Get("id",null)!=null?x.MappingID==a.Get("id",null):x.MappingName==a.Get("name",null)).ToList(); if(candidates.Count==0) throw new CliException("MAPPING_NOT_FOUND","指定したIDまたは名前のMappingが見つかりません。",2); if(candidates.Count>1) throw new CliException("MAPPING_NAME_AMBIGUOUS","Mappingを一意に特定できません。IDで指定してください。",3,details: candidates.Select(x=>new{MappingId=x.MappingID,MappingName=x.MappingName,GroupId=x.GroupID}).ToArray()); return candidates[0]; }
 /// <summary>
 /// A stored record for the same request ID short-circuits the run. A different selector throws a
 /// conflict, a running or unknown state reports code 8, failed reports code 7, and the old record
 /// is returned without executing. The record is written as running before the worker starts, so a
 /// process that dies mid-copy leaves running on disk and a retry does not copy twice. Any
 /// exception marks the state unknown rather than failed, and the finally block rewrites the record
 /// with FinishedAt.
 /// </summary>
 internal static object Run(CliContext ctx,CliArguments a,CliResult result){ a.Selector(); if(a.Get("timeout-seconds",null)!=null) throw new CliException("UNSUPPORTED_FEATURE","--timeout-secondsは使用できません。このオプションを外してください。実行時のタイムアウトはDB側の設定に従います。",9); var selectorHash=CliFiles.HashText(JsonSupport.Stringify(new{id=a.Get("id",null),name=a.Get("name",null)})); using(ctx.Work(false)){ var path=RecordPath(ctx,result.RequestId); if(File.Exists(path)){ var existing=JsonSupport.Read<ExecutionRecord>(path); if(existing.SelectorHash!=selectorHash) throw new CliException("REQUEST_CONFLICT","同じ要求IDに異なる入力があります。",5); result.OperationId=existing.OperationIds.LastOrDefault(); if(existing.State=="running"||existing.State=="unknown") result.Fail("EXECUTION_UNKNOWN","前回要求の完了を確認できません。自動再実行しません。",8); else if(existing.State=="failed") result.Fail("EXECUTION_FAILED","同じ要求IDの前回実行は失敗しています。再実行には新しい要求IDを使ってください。",7); return View(existing);} var mapping=Resolve(ctx,a); if(ctx.IsAi) EnsureSimple(mapping); var sys=ctx.System(); if(ctx.IsAi){ var sc=ctx.Connection(mapping.ConnectionIDFrom); var tc=ctx.Connection(mapping.ConnectionIDTo); CliMetadata.Supported(sc); CliMetadata.Supported(tc); var source=CliMetadata.Columns(sc,sys,mapping.SchemaNameFrom,mapping.TableNameFrom); var target=CliMetadata.Columns(tc,sys,mapping.SchemaNameTo,mapping.TableNameTo); CheckSnapshot(mapping.ColumnsListFrom,source);CheckSnapshot(mapping.ColumnsListTo,target);} var record=new ExecutionRecord{RequestId=result.RequestId,SelectorHash=selectorHash,MappingId=mapping.MappingID,MappingName=mapping.MappingName,SettingsHash=CliFiles.HashFile(ctx.PathFor("Mapping",mapping.MappingID)),State="running",StartedAt=DateTimeOffset.UtcNow}; JsonSupport.Write(path,record); var sw=Stopwatch.StartNew(); try{ using(var worker=new DataIntegratorWorker(sys,mapping,ctx.ReadList<ConnectionTaskSetting>("Connection"),ctx.ReadList<MailTemplateSetting>("MailTemplate"),new WorkerAgentSetting{WorkerAgentID="GardetraCli",WorkerAgentName="GardetraCli"},new ScheduleSetting{ScheduleName=""},mapping.HaveInputMapping?ctx.ReadList<TableMappingSetting>("Mapping").FirstOrDefault(x=>x.MappingID==mapping.InputMappingID):null,string.Empty)){ /* the log file is named with the ID held before CopyData, its content with the one CopyData sets */ record.OperationIds.Add(worker.OperationId); try{var res=worker.CopyData();record.State=res==CommonEnums.MappingWorkResult.Error?"failed":res==CommonEnums.MappingWorkResult.NoData?"no_data":"succeeded";} finally{record.OperationIds.Add(worker.OperationId);result.OperationId=worker.OperationId;} } if(record.State=="failed") result.Fail("EXECUTION_FAILED","データ連携が失敗しました。既存実行ログを確認してください。",7); }catch{record.State="unknown"; result.Fail("EXECUTION_UNKNOWN","実行結果を確定できません。自動再実行せず既存ログを確認してください。",8);}finally{sw.Stop();record.FinishedAt=DateTimeOffset.UtcNow;JsonSupport.Write(path,record);} result.Checks.Add(new{name="execution",status=record.State=="succeeded"||record.State=="no_data"?"passed":"unknown"}); return new{execution=View(record), elapsedMs=sw.ElapsedMilliseconds, dryRun=false}; } }
 /// <summary>
 /// Counts must match, and every saved column needs a live one with equal name and type, Pk equal
 /// to PrimaryKeyOrder above zero, and NotNull equal to not Nullable. For example, three saved
 /// columns against four live ones fail on count alone, and a null saved list also throws.
 /// </summary>
 static void CheckSnapshot(List<DataIntegratorStudio.Common.TableColumnInfo> saved,MetadataSnapshot live){ if(saved==null||saved.Count!=live.Columns.Count||saved.Any(x=>!live.Columns.Any(y=>x.ColumnName==y.Name&&x.ColumnType==y.Type&&x.Pk==(y.PrimaryKeyOrder>0)&&x.NotNull==!y.Nullable))) throw new CliException("METADATA_CHANGED","Mappingに保存した列情報と実DBが一致しません。再検証・再生成してください。",5); }
 /// <summary>
 /// The id is tried first as a request ID; failing that, every record is scanned for it among its
 /// operation IDs. Log files are picked by a file name containing a stored operation ID, then kept
 /// only if the XML's operation ID and mapping ID match; an unreadable file is listed as
 /// log_unreadable.
 /// </summary>
 internal static object Show(CliContext ctx,string id,CliResult result){ var path=RecordPath(ctx,id); var r=File.Exists(path)?JsonSupport.Read<ExecutionRecord>(path):null; if(r==null){ foreach(var f in Directory.Exists(Path.Combine(ctx.Root,"Runtime","ai-executions"))?Directory.GetFiles(Path.Combine(ctx.Root,"Runtime","ai-executions"),"*.json"):new string[0]){ var c=JsonSupport.Read<ExecutionRecord>(f); if(c.OperationIds.Contains(id)){r=c;break;}}} if(r==null) throw new CliException("EXECUTION_NOT_FOUND","指定した実行履歴が見つかりません。",2); result.OperationId=r.OperationIds.LastOrDefault(); var logRoot=Path.Combine(ctx.Basic.LogFileRootPath??"",CommonEnums.GardetraLogType.ExecutionLog.ToString()); var logs=new List<object>(); if(Directory.Exists(logRoot)) foreach(var file in Directory.EnumerateFiles(logRoot,"*.xml",SearchOption.AllDirectories)) if(r.OperationIds.Any(idValue=>!string.IsNullOrEmpty(idValue)&&Path.GetFileName(file).Contains(idValue))) { try{var ops=CliFiles.ReadXml<OperationLogs>(file); if(r.OperationIds.Contains(ops.OperationId)&&ops.MappingId==r.MappingId) logs.Add(new{ops.OperationId,status=ops.Status.ToString(),ops.StartTime,ops.EndTime,path=file,operations=ops.OperationList==null?new string[0]:ops.OperationList.Select(x=>x.Operation.ToString()).ToArray()});}catch(CliException){logs.Add(new{path=file,log="log_unreadable"});}} return new{execution=View(r),logs,logStatus=logs.Count==0?"log_expired_or_missing":"available"}; }
 /// <summary>
 /// nextOffset becomes null once the page reaches the end: with 25 records, offset 20 and limit 10
 /// give 30, which is at least 25, so null; offset 0 gives 10.
 /// </summary>
 internal static object List(CliContext ctx,string mappingId,int offset,int limit){ var dir=Path.Combine(ctx.Root,"Runtime","ai-executions"); var all=Directory.Exists(dir)?Directory.GetFiles(dir,"*.json").Select(JsonSupport.Read<ExecutionRecord>).Where(x=>mappingId==null||x.MappingId==mappingId).OrderByDescending(x=>x.StartedAt).ToList():new List<ExecutionRecord>(); return new{executions=all.Skip(offset).Take(limit).Select(View).ToArray(),total=all.Count,nextOffset=offset+limit>=all.Count?(int?)null:offset+limit}; }
}
}
