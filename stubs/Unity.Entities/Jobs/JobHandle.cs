// Unity.Jobs stand-in: jobs run at once when scheduled, so every handle is already complete (plain stand-in).
namespace Unity.Jobs
{
    public partial struct JobHandle
    {
        public bool IsCompleted => true;

        public void Complete()
        {
        }

        public static void ScheduleBatchedJobs()
        {
        }

        public static void CompleteAll(ref JobHandle job0, ref JobHandle job1)
        {
        }

        public static JobHandle CombineDependencies(JobHandle job0, JobHandle job1) => default;

        public static JobHandle CombineDependencies(JobHandle job0, JobHandle job1, JobHandle job2) => default;

        public static bool CheckFenceIsDependencyOrDidSyncFence(JobHandle jobHandle, JobHandle dependsOn) => true;
    }
}
