// Stand-in for the Unity engine's navigation (not the engine): the whole plane is walkable and
// an agent walks straight to its destination.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Component
    {
        public float speed = 3.5f;
        public float stoppingDistance;

        Vector3 target;

        public Vector3 destination
        {
            get => target;
            set
            {
                target = value;
                hasPath = true;
            }
        }

        public bool hasPath { get; private set; }

        public bool pathPending => false;

        public Vector3 velocity { get; private set; }

        public float remainingDistance => (target - transform.position).magnitude;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }

        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path) => true;

        /// <summary>
        /// One frame's walk; it stops, with no velocity, once within stoppingDistance.
        /// </summary>
        internal void Move(float deltaTime)
        {
            if (!hasPath)
                return;

            Vector3 toTarget = target - transform.position;
            float distance = toTarget.magnitude, stride = speed * deltaTime;
            if (distance > stoppingDistance)
                transform.position += distance <= stride ? toTarget : toTarget * (stride / distance);

            velocity = remainingDistance <= stoppingDistance ? Vector3.zero : toTarget * (speed / distance);
        }
    }

    public class NavMeshPath { }

    public struct NavMeshHit
    {
        public Vector3 position;
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        /// <summary>
        /// Every point is on the plane, so the point itself is given back.
        /// </summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition };
            return true;
        }
    }
}
