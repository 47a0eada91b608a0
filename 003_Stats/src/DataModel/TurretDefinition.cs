/*
 * Describes a turret by team, lane and layer; its display name is built from those three values
 * each time it is read.
 */
using System;

namespace Stats.DataModel
{
    public class TurretDefinition : LolDefinitionBase
    {
        /// <summary>
        /// Fetch the name of this object, based on where it is
        /// </summary>
        public override string Name
        {
            // Example: team 0, lane "Top" and layer "Outer" give "Blue Top Outer turret". The
            // setter discards any value, so base-class assignments such as the empty default name
            // have no effect.
            get
            {
                return String.Format("{0} {1} {2} turret", TeamName, Lane, Layer);
            }
            protected set
            {
            }
        }

        public string Lane
        {
            get;
            protected set;
        }

        public string Layer
        {
            get;
            protected set;
        }

        public int Team
        {
            get;
            protected set;
        }

        public string TeamName
        {
            get
            {
                // Only 0 reads as Blue; every other team number, negative ones included, reads as
                // Purple.
                if(Team == 0)
                    return "Blue";
                else
                    return "Purple";
            }
        }

        public TurretDefinition(int team, string lane, string layer) : base()
        {
            Lane = lane;
            Layer = layer;
            Team = team;
        }
    }
}
