/*
 * Carries an instruction addressed to one worker agent by WorkerAgentID: its type, an optional
 * flag for running task schedules, and the time of a config-load request. Both the display text
 * and the value text are the agent ID.
 */
using DataIntegratorCommon.Common;
using System;

namespace DataIntegratorCommon.Setting
{
    /// <summary>
    /// DI ワーカーエージェントへの指示 設定クラス
    /// </summary>
    public class WorkerAgentInstruction : GardetraSettings
    {
        /// <summary>ワーカーエージェントID</summary>
        public string WorkerAgentID { get; set; }

        /// <summary>指示種別</summary>
        public CommonEnums.WorkerAgentInstructionType InstructionType { get; set; } = CommonEnums.WorkerAgentInstructionType.Unknown;

        /// <summary>タスクスケジュールの実行有無</summary>
        public bool? RunTaskScheduleInstruction { get; set; }

        /// <summary>設定読込み指示の時刻</summary>
        public DateTime LoadConfigInstructionTime { get; set; }      

        /// <summary>
        /// ユーザー自析可能な名称を取得
        /// </summary>
        /// <returns>ユーザー が解析可能な名称</returns>
        public override string GetDisplayText()
        {
            return WorkerAgentID;
        }

        /// <summary>
        /// 実際の値に対する名称を取得
        /// </summary>
        /// <returns>名称</returns>
        public override string GetValueText()
        {
            return WorkerAgentID;
        }

        /// <summary>
        /// 複製処理
        /// </summary>
        /// <returns>複製した新規オブジェクト</returns>
        public WorkerAgentInstruction Clone()
        {
            // A shallow copy is enough for the members declared here, which are a string, an enum,
            // a nullable bool and a DateTime.
            return (WorkerAgentInstruction)MemberwiseClone();
        }        
    }
}
