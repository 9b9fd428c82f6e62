// Unity engine stand-in: PhysicsMaterial2D, kept values only (plain stand-in).
namespace UnityEngine
{
    public partial class PhysicsMaterial2D : Object
    {
        public PhysicsMaterial2D()
        {
        }

        public PhysicsMaterial2D(string name)
        {
            this.name = name;
        }
    }
}
