/*
 * Describes a group by ID, name and description, with three flags named for connections, mappings
 * and schedulers, all true by default; its display text is the name and its value text the ID.
 */
namespace DataIntegratorCommon.Setting
{
    public class GroupSetting: GardetraSettings
    {

        public string GroupID { get; set; }  = string.Empty ;
        public string GroupName { get; set; } = string.Empty ;
        public string GroupDescription { get; set; } = string.Empty;
        public bool IsConnectionTarget { get; set; } = true;
        public bool IsMappingTarget { get; set; } = true;
        public bool IsSchedulerTarget { get; set; } = true;

        public override string GetDisplayText()
        {
            return GroupName;
        }

        public override string GetValueText()
        {
            return GroupID;
        }


        public GroupSetting Clone()
        {
            return (GroupSetting)this.MemberwiseClone();
        }

    }
}
