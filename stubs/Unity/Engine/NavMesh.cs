// Stand-in for Unity's navigation (UnityEngine.AI): the floor is flat and open. A NavMeshAgent
// that is enabled, not stopped and has a destination moves its transform straight toward it at
// `speed` per second of scaled time, keeping its own height, and stops there; its path is
// [position, destination]. NavMesh.SamplePosition gives the point back. No mesh, no obstacles, no
// avoidance, no acceleration or turning.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        private bool hasDestination;
        private Vector3 target;

        public float speed { get; set; } = 3.5f;
        public float radius { get; set; } = 0.5f;
        public int avoidancePriority { get; set; } = 50;
        public bool isStopped { get; set; }

        public Vector3 destination
        {
            get { return hasDestination ? target : transform.position; }
            set { SetDestination(value); }
        }

        public bool SetDestination(Vector3 target)
        {
            this.target = target;
            hasDestination = true;
            return true;
        }

        public NavMeshPath path
        {
            get
            {
                NavMeshPath p = new NavMeshPath();
                if (hasDestination) p.points = new[] { transform.position, target };
                return p;
            }
        }

        internal override void EngineUpdate()
        {
            if (!enabled || isStopped || !hasDestination) return;
            Vector3 position = transform.position;
            Vector3 to = new Vector3(target.x - position.x, 0f, target.z - position.z);
            float distance = to.magnitude, step = speed * Time.deltaTime;
            if (distance <= step) transform.position = new Vector3(target.x, position.y, target.z);
            else if (step > 0f) transform.position = position + to * (step / distance);
        }
    }

    public sealed class NavMeshPath
    {
        internal Vector3[] points = new Vector3[0];
        public Vector3[] corners { get { return points; } }
    }

    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
        public bool hit { get; set; }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition, hit = true };
            return true;
        }
    }
}
