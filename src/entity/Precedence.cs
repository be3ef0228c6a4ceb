/*
 * Directed link from a preceding activity to a following one, with a relation type, a maximum
 * wait, a move time and a violation flag. Setting RelationType also derives LinkRelationType.
 * Equality and hashing use the fields declared here and ignore the inherited change flags.
 */
namespace SyncPlanLite.entity
{
    [Serializable]
    public class Precedence : PersistableObject, IEquatable<Precedence>
    {
        public long Id { get; set; }
        
        public long PrecedingActivityId { get; set; }

        public long FollowingActivityId { get; set; }

        private string relationType = string.Empty;

        public string RelationType
        {
            get
            {
                return relationType;
            }

            set
            {
                relationType = value;
                // Removes every "B" and turns every "E" into "F": "ES" gives "FS" and "SB" gives
                // "S". The value must not be null, since Replace is called on it.
                LinkRelationType = relationType.Replace("B", string.Empty).Replace("E", "F");
            }
        }

        public string LinkRelationType { get; set; } = string.Empty;

        public decimal MaxWaitTime { get; set; }
        
        public decimal MoveTime { get; set; }

        public bool IsViolation { get; set; }

        public Precedence()
        {
        }

        public Precedence(long id, long precedingId, long followingId, string relationType,
                          decimal maxWaitTime, decimal moveTime, bool updated = false)
        {
            Id = id;
            PrecedingActivityId = precedingId;
            FollowingActivityId = followingId;
            // Goes through the setter, so LinkRelationType is derived here as well.
            RelationType = relationType;
            MaxWaitTime = maxWaitTime;
            MoveTime = moveTime;
            Updated = updated;
        }

        /// <summary>
        /// IsViolation is not passed and Updated defaults to false. A clone of a violating
        /// precedence therefore has IsViolation false and is not Equal to its source.
        /// </summary>
        public Precedence Clone()
        {
            return new Precedence(Id, PrecedingActivityId, FollowingActivityId, RelationType, 
                MaxWaitTime, MoveTime);
        }

        public bool Equals(Precedence? other)
        {

            if (other == null)
            {
                return false;
            }

            return other.Id == Id &&
                other.PrecedingActivityId == PrecedingActivityId &&
                other.FollowingActivityId == FollowingActivityId &&
                other.RelationType == RelationType &&
                other.LinkRelationType == LinkRelationType &&
                other.MaxWaitTime == MaxWaitTime &&
                other.MoveTime == MoveTime &&
                other.IsViolation == IsViolation;
        }

        public override bool Equals(object? obj)
        {
            return this.Equals(obj as Precedence);
        }

        public override int GetHashCode()
        {
            // Hashes the same fields Equals compares, so equal precedences hash alike. Changing
            // any of them changes the hash.
            return (Id, PrecedingActivityId, FollowingActivityId, RelationType,
                LinkRelationType, MaxWaitTime, MoveTime, IsViolation).GetHashCode();
        }
    }
}
