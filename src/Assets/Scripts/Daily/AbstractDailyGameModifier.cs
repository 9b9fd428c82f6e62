/*
 * Holds the shared settings for daily modifiers that act on a running game: a serialized type, a
 * blacklist and a generated list, plus a seed that other code assigns.
 */
using System.Linq;
using RogueArchitect.Runs;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Scripts.Daily
{
    public abstract class AbstractDailyGameModifier : AbstractRunModifier, IDailyGameModifier
    {
        [SerializeField] 
        private DailyModType modType;

        [SerializeField]
        private ScriptableObject[] blacklist;

        [SerializeField]
        private ScriptableObject[] generates;

        public DailyModType ModType => this.modType;
        /// <summary>
        /// Keeps only the serialized entries that implement IDailyModifier and builds a new array
        /// on every read.
        /// </summary>
        public IDailyModifier[] Blacklist 
            => blacklist.OfType<IDailyModifier>().ToArray();
        public IDailyModifier[] Generates
            => generates.OfType<IDailyModifier>().ToArray();
        public int GeneratedModSeed { get; set; }
    }
}
