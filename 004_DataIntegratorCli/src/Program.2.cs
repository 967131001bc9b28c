/*
 * Runs one table mapping from the command line. The single argument is matched against mapping
 * settings from the configured file, first as a mapping ID and then as a mapping name. System
 * settings must load first, because the connection, mapping, mail template and schedule lists all
 * read the config file path from the worker basic setting. The chosen mapping goes to a worker,
 * and its CopyData result sets the exit code. The code is 1 for a result of -1 or a failed setting
 * load, 2 for an unknown mapping, and 0 after any other result.
 */
using System;
using DataIntegratorCommon.Utils;
using DataIntegratorCommon.Setting;

namespace DataIntegratorCli
{
    class Program
    {
        static void Main(string[] args)
        {
            Console.WriteLine("Start");

            string pID = string.Empty ;

            if (args.Length == 1)
            {

                pID = args[0];
                Console.WriteLine("Mapping :{0}", pID);
            }
            else
            {
                // A wrong argument count returns with ExitCode 1.
                Console.WriteLine("Command argument error. ", pID);
                Environment.ExitCode = 1;
                return;
            }

            //初期化==============================================================================

            GardetraSystemSettings systemSettings ;
            try
            {
                // Only a ManagementKeyException from these two loads is caught; any other
                // exception leaves Main uncaught.
                var workerBasicSetting = DataIntegratorUtils.LoadWorkerBasicSetting();
                systemSettings = DataIntegratorUtils.LoadSystemSetting(workerBasicSetting);

            }
            catch (ManagementKeyException e)
            {
                Console.Error.WriteLine(e.Message);
                Environment.ExitCode = 1;
                return;
            }

            var connetcSettingList = DataIntegratorUtils.LoadConnectionSettingList(systemSettings.WorkerBasicSetting.ConfigFilePath);
            var mappingSettingList = DataIntegratorUtils.LoadMappingSettingList(systemSettings.WorkerBasicSetting.ConfigFilePath);
            var mailTemplateSettingList = DataIntegratorUtils.LoadMailTemplateSettingList(systemSettings.WorkerBasicSetting.ConfigFilePath);
            var scheduleSettingList = DataIntegratorUtils.LoadScheduleSettingList(systemSettings.WorkerBasicSetting.ConfigFilePath);

            TableMappingSetting workDefine = new TableMappingSetting();
            // The ID lookup runs first, so if the argument equals one mapping's ID and another
            // mapping's name, the mapping with that ID is chosen.
            if (DataIntegratorUtils.FindTableMappingSettingByID(mappingSettingList, pID, ref workDefine) == false)
            {
                if (DataIntegratorUtils.FindTableMappingSettingByName(mappingSettingList, pID, ref workDefine) == false)
                {
                    Console.WriteLine(string.Format("Mapping not found.({0})", pID));
                    Environment.ExitCode = 2;
                    return;
                }
                //以下のコードは上のネストになってもよいのだが、ワーニングがでないように現在のネスト構造とした。
            }

            // When workDefine is null the worker never runs, "End" still prints and the exit code
            // keeps its default of 0.
            if (workDefine != null)
            {

            Console.WriteLine("Mapping ID :{0}", workDefine.MappingID);
                Console.WriteLine("Mapping Name :{0}", workDefine.MappingName);

                // The worker gets a schedule with an empty name and a fixed agent ID and name,
                // because this run starts from the command line.
                ScheduleSetting scheduleSetting = new ScheduleSetting();
                scheduleSetting.ScheduleName = "";

                WorkerAgentSetting agentSetting = new WorkerAgentSetting();
                agentSetting.WorkerAgentID = " GardetraCli";
                agentSetting.WorkerAgentName = " GardetraCli";

                //初期化==============================================================================


                //プロセス処理本体

                using (DataIntegratorWorker worker = new DataIntegratorWorker(systemSettings,
                        workDefine,
                        connetcSettingList,
                        mailTemplateSettingList,
                        agentSetting,
                        scheduleSetting,
                        null,
                        string.Empty
                        ))
                {

                    // The result is cast to int and only -1 maps to exit code 1, so any other
                    // value, including other negatives, gives 0.
                    int ret = (int)worker.CopyData();

                    if (ret == -1)
                    {
                        Environment.ExitCode = 1;

                    }
                    else
                    {
                        Environment.ExitCode = 0;

                    }
                }
            }
            // Only paths that reach the end print this; each early return above skips it.
            Console.WriteLine("End");

        }
    }
}
