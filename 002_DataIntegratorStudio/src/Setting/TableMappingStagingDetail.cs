/*
 * Holds the staging-table options for one table mapping: whether the staging table is temporary
 * (and which Oracle temporary-table kind), whether its existing rows are kept, and an optional SQL
 * step to run before data is loaded.
 */
namespace DataIntegratorStudio.Setting
{
    public class TableMappingStagingDetail
    {
        /// <summary>
        /// A public field rather than a property, so it is set directly and defaults to false when
        /// the parameterless constructor is used.
        /// </summary>
        public bool HaveSqlExecutionProcessorBeforeLoadingData = false;
        public bool CreateStagingTableAsTempTable { get; set; }
        public bool KeepStagingTableDataBeforeLoadingData { get; set; }
        public string ProcessorSqlDetailBeforeLoadingData { get; set; }
        /// <summary>
        /// Defaults to Global unless a caller assigns another value.
        /// </summary>
        public DataIntegratorCommon.Common.CommonEnums.OracleTemporaryTableType OracleTemporaryTableType { get; set; } = DataIntegratorCommon.Common.CommonEnums.OracleTemporaryTableType.Global;

        public TableMappingStagingDetail()
        {
        }

        /// <summary>
        /// The SQL text is passed through NvlStr before it is stored; the temporary-table type
        /// keeps its Global default.
        /// </summary>
        public TableMappingStagingDetail(bool _createStagingTableAsTempTable, bool _keepStagingTableDataBeforeLoadingData, bool _haveSqlExecutionProcessorBeforeLoadingData, string _processorSqlDetailBeforeLoadingData)
        {
            this.CreateStagingTableAsTempTable = _createStagingTableAsTempTable;
            this.KeepStagingTableDataBeforeLoadingData = _keepStagingTableDataBeforeLoadingData;
            this.HaveSqlExecutionProcessorBeforeLoadingData = _haveSqlExecutionProcessorBeforeLoadingData;
            this.ProcessorSqlDetailBeforeLoadingData = DataIntegratorCommon.Utils.DataIntegratorUtils.NvlStr(_processorSqlDetailBeforeLoadingData);
        }

        /// <summary>
        /// MemberwiseClone gives a shallow copy, but every member here is a bool, string or enum,
        /// so changing the copy leaves the source untouched.
        /// </summary>
        public TableMappingStagingDetail Clone()
        {
            return (TableMappingStagingDetail)this.MemberwiseClone();
        }

        public override string ToString()
        {
            return DataIntegratorCommon.Utils.DataIntegratorUtils.ObjectToString(this);
        }
    }
}
