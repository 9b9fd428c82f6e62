// Unity engine stand-in: UnityEngine.Rendering SortingGroup, its sorting values kept and reported back (plain stand-in).
namespace UnityEngine.Rendering
{
    public partial class SortingGroup : Behaviour
    {
        [SerializeField] private int groupSortingOrder;
        [SerializeField] private int groupSortingLayerId;
        [SerializeField] private bool groupSortAtRoot;

        public int sortingOrder
        {
            get => groupSortingOrder;
            set => groupSortingOrder = value;
        }

        public int sortingLayerID
        {
            get => groupSortingLayerId;
            set => groupSortingLayerId = value;
        }

        public string sortingLayerName
        {
            get => SortingLayer.IDToName(groupSortingLayerId);
            set => groupSortingLayerId = SortingLayer.NameToID(value);
        }

        public bool sortAtRoot
        {
            get => groupSortAtRoot;
            set => groupSortAtRoot = value;
        }

        public static void UpdateAllSortingGroups()
        {
        }
    }
}
