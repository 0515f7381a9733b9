/*
 * Plain record of one side: human or AI control, its names and its Team formation.
 */
using UnityEngine;

namespace Flickball.DataModel
{
    public class Player
    {
        public enum Type { Human, AI };
        public Type type;
        public string name;
        public Team team;
        public string teamName;
    }
}
