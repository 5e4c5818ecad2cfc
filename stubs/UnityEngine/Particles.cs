// Stand-in for the Unity 4 engine: particle systems and the legacy Particle struct. Nothing is simulated or
// drawn; a particle system holds its play state.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play(bool withChildren = true)
        {
            ForEach(withChildren, p => p.isPlaying = true);
        }

        public void Stop(bool withChildren = true)
        {
            ForEach(withChildren, p => p.isPlaying = false);
        }

        public void Clear(bool withChildren = true)
        {
        }

        private void ForEach(bool withChildren, System.Action<ParticleSystem> action)
        {
            foreach (ParticleSystem p in withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this })
                action(p);
        }
    }

    public struct Particle
    {
        public Vector3 position { get; set; }
    }
}
