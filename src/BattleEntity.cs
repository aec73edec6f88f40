namespace LAEngine
{
    /// <summary>
    /// Base of the enemies and the battle player: each combat poll adds agility to the action
    /// points, and the entity acts once they reach ActionThreshold.
    /// </summary>
    public class BattleEntity : IBattleEntity
    {
        internal const int ActionThreshold = 20;

        internal int hp, attackDmg, agility, delay;
        internal int actionPoints;

        public int GetDelay { get { return delay; } }

        public bool GetDeath { get { return hp <= 0; } }

        /// <summary>
        /// True when the entity is ready to act; the threshold is taken off, the rest carries
        /// over. A dead entity is never ready.
        /// </summary>
        public bool AddAction()
        {
            if (GetDeath) return false;
            actionPoints += agility;
            if (actionPoints < ActionThreshold) return false;
            actionPoints -= ActionThreshold;
            return true;
        }

        public virtual void Attack()
        {
        }

        public virtual void Damage(int Dmg)
        {
        }

        public virtual void Destroy()
        {
        }
    }
}
