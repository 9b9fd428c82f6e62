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

        public float friction { get; set; } = 0.4f;

        public float bounciness { get; set; }
    }
}
