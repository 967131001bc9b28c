/*
 * Proposes a target column for each source column by ranked name matching. Proposals are marked
 * for confirmation on type mismatches, transposition guesses, ties and targets claimed twice.
 * Normalize, Words and Transposition are the matchers that Suggest tries in order of score.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
namespace DataIntegratorCli {
internal static class CliSuggestions { private sealed class Suggestion { public string SourceColumn,TargetColumn,MatchMethod,Decision,TypeCompatibility; public int Score; public string[] Alternatives=new string[0]; }
 /// <summary>
 /// Keeps only letters and digits in lower case, so Emp_No and EMPNO both give empno.
 /// </summary>
 static string Normalize(string s){return new string((s??"").Where(char.IsLetterOrDigit).Select(char.ToLowerInvariant).ToArray());}
 /// <summary>
 /// Splits camel case, upper-case runs and digits, drops other characters and shortens three words,
 /// so EmployeeNumber and EMP_NO both give empno.
 /// </summary>
 static string Words(string s){var aliases=new Dictionary<string,string>{["employee"]="emp",["department"]="dept",["number"]="no"}; return string.Concat(Regex.Matches(s??"","[A-Z]+(?![a-z])|[A-Z]?[a-z]+|[0-9]+").Cast<Match>().Select(x=>{var v=x.Value.ToLowerInvariant();return aliases.ContainsKey(v)?aliases[v]:v;}));}
 /// <summary>
 /// True only when exactly two adjacent characters are swapped, as with amount against amuont.
 /// </summary>
 static bool Transposition(string a,string b){if(a.Length!=b.Length)return false; var d=Enumerable.Range(0,a.Length).Where(i=>a[i]!=b[i]).ToArray(); return d.Length==2&&d[1]==d[0]+1&&a[d[0]]==b[d[1]]&&a[d[1]]==b[d[0]];}
 /// <summary>
 /// Fixed pairs for a source replace all name matching and score only their targets, at 110.
 /// Otherwise each target takes its first match among exact 100, normalized 90, dictionary 80 and
 /// transposition 50. A match is proposed only if types are compatible and it is not a
 /// transposition. Every top-scoring target is kept, and on a tie non-explicit winners need
 /// confirmation. Afterwards every proposal that shares a target with another also needs
 /// confirmation.
 /// </summary>
 internal static object Suggest(List<ColumnInfo> source,List<ColumnInfo> target,List<ColumnPair> fixedPairs){ CliPlan.Require(source!=null&&target!=null&&source.All(x=>x!=null&&!string.IsNullOrEmpty(x.Name)&&!string.IsNullOrEmpty(x.Type))&&target.All(x=>x!=null&&!string.IsNullOrEmpty(x.Name)&&!string.IsNullOrEmpty(x.Type)),"METADATA_REQUIRED","source/targetの列名・型が必要です。"); var proposals=new List<Suggestion>(); foreach(var s in source){ var forced=(fixedPairs??new List<ColumnPair>()).Where(x=>x.Source==s.Name).Select(x=>x.Target).ToList(); var scored=new List<Suggestion>(); foreach(var t in target){ string method=null; int score=0; if(forced.Count>0){if(forced.Contains(t.Name)){method="explicit";score=110;}} else if(s.Name==t.Name){method="exact";score=100;}else if(Normalize(s.Name)==Normalize(t.Name)){method="normalized";score=90;}else if(Words(s.Name).Length>0&&Words(s.Name)==Words(t.Name)){method="dictionary";score=80;}else if(Transposition(Normalize(s.Name),Normalize(t.Name))){method="adjacent_transposition";score=50;} if(method!=null){var compatible=!t.Generated&&CliMetadata.Family(s.Type)==CliMetadata.Family(t.Type)&&(!s.Nullable||t.Nullable)&&(s.Length==null||t.Length==null||s.Length<=t.Length); scored.Add(new Suggestion{SourceColumn=s.Name,TargetColumn=t.Name,MatchMethod=method,Score=score,TypeCompatibility=compatible?"compatible":"incompatible",Decision=compatible&&method!="adjacent_transposition"?"proposed":"needs_confirmation"});}} if(scored.Count==0) proposals.Add(new Suggestion{SourceColumn=s.Name,Decision="unmapped",TypeCompatibility="unknown"}); else { int best=scored.Max(x=>x.Score); var winners=scored.Where(x=>x.Score==best).OrderBy(x=>x.TargetColumn,StringComparer.Ordinal).ToList(); foreach(var winner in winners){ if(winners.Count>1&&winner.MatchMethod!="explicit")winner.Decision="needs_confirmation"; winner.Alternatives=scored.Where(x=>x!=winner).Select(x=>x.TargetColumn).ToArray(); proposals.Add(winner);}}} foreach(var x in proposals.Where(x=>x.TargetColumn!=null).GroupBy(x=>x.TargetColumn).Where(x=>x.Count()>1))foreach(var y in x)y.Decision="needs_confirmation"; return new{proposals,unmapped=target.Where(x=>!proposals.Any(p=>p.TargetColumn==x.Name)).Select(x=>x.Name).ToArray(),policyHash="1",approvalRequired=false}; }
}
}
