// A* Pathfinding Project stand-in: Progress, one step of an asynchronous scan (working replacement).
namespace Pathfinding
{
    public readonly partial struct Progress
    {
        public readonly float progress;
        public readonly string description;

        public Progress(float progress, string description)
        {
            this.progress = progress;
            this.description = description;
        }

        public override string ToString()
        {
            return progress.ToString("0.0") + " " + description;
        }
    }
}
