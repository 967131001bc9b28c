namespace DataIntegratorStudio.Common
{
    public class FormEditInfo
    {
        /// <summary>
        /// False until set, so a new instance reports the data as not saved.
        /// </summary>
        public bool IsDataSaved { get; set; } // 데이터 저장 여부

        /// <summary>
        /// Initializes a new edit-state model.
        /// </summary>
        public FormEditInfo()
        {
        }
    }
}
