/*
 * Base for daily modifiers that change a DailyModeInformation directly through InstantModifyDaily.
 * It carries the same type, blacklist and generated lists as the in-game modifiers, plus an id, an
 * icon and localized text. Subclasses may override the text and icon getters.
 */
using System.Linq;
using RogueArchitect.Save;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Scripts.Daily
{
    public abstract class AbstractDailyGenModifier : ScriptableObject, IDailyGenerationModifier
    {
        [SerializeField]
        private DailyModType modType;

        [SerializeField]
        private ScriptableObject[] blacklist;

        [SerializeField]
        private ScriptableObject[] generates;

        [SerializeField]
        protected string id;
        [SerializeField]
        protected string name;
        [SerializeField]
        protected string description;
        [SerializeField]
        protected Sprite icon;

        public DailyModType ModType => this.modType;
        /// <summary>
        /// Entries that do not implement IDailyModifier are dropped, and each read allocates a new
        /// array.
        /// </summary>
        public IDailyModifier[] Blacklist 
            => blacklist.OfType<IDailyModifier>().ToArray();
        public IDailyModifier[] Generates
            => generates.OfType<IDailyModifier>().ToArray();
        public string Id => id;
        public virtual Sprite Icon => icon;
        /// <summary>
        /// The stored name and description are keys that go through Loca.Get on every read.
        /// </summary>
        public virtual string Name => Loca.Get(name);
        public virtual string Description => Loca.Get(description);
        public int GeneratedModSeed { get; set; }

        public abstract void InstantModifyDaily(DailyModeInformation d);
    }
}
