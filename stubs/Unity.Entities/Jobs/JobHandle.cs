// Unity.Jobs stand-in: jobs run at once when scheduled, so every handle is already complete (plain stand-in).
namespace Unity.Jobs
{
    public partial struct JobHandle
    {
        public void Complete()
        {
        }
    }
}
