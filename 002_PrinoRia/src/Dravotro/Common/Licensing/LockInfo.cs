/*
 * Describes one license lock as a condition, the option it applies to, and a value for that
 * option.
 */
namespace Dravotro.Common.Licensing
{
    public struct LockInfo
    {
        public LockInfo(LockCondition cond, LockOption opt, string val)
            : this()
        {
            Condition = cond;
            Option = opt;
            Value = val;
        }

        public LockCondition Condition { get; set; }
        public LockOption Option { get; set; }
        public string Value { get; set; }

        public override string ToString()
        {
            // Produces text shaped like "<option>: '<value>' (<condition>)", where both enum names
            // come through ToDescription.
            return Option.ToDescription() + ": '" + Value + "' (" + Condition.ToDescription() + ")";
        }
    }

}
