// Stand-in for the Unity engine (UnityEngine.ParticleSystem): plain C#, enough for the game's scripts to run.
namespace UnityEngine
{
    /// <summary>
    /// An effect that runs for a while. No particles exist: the system is "playing" from Play
    /// until its duration has passed (game time), or for ever when it loops. With playOnAwake it
    /// plays each time it is enabled; disabling it stops it. Play and Stop include child systems.
    /// </summary>
    public class ParticleSystem : Behaviour
    {
        [SerializeField]
        private float m_Duration = 1f;

        [SerializeField]
        private bool m_Loop;

        [SerializeField]
        private bool m_PlayOnAwake = true;

        [System.NonSerialized]
        private bool mPlaying;

        [System.NonSerialized]
        private float mTime;

        public bool isStopped
        {
            get { return !mPlaying; }
        }

        /// <summary>
        /// Starts again from the beginning.
        /// </summary>
        public void Play()
        {
            foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>(true))
            {
                system.mPlaying = true;
                system.mTime = 0f;
            }
        }

        public void Stop()
        {
            foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>(true))
            {
                system.mPlaying = false;
            }
        }

        public bool IsAlive(bool withChildren)
        {
            if (!withChildren)
            {
                return mPlaying;
            }
            foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>(true))
            {
                if (system.mPlaying)
                {
                    return true;
                }
            }
            return false;
        }

        private void OnEnable()
        {
            if (m_PlayOnAwake)
            {
                mPlaying = true;
                mTime = 0f;
            }
        }

        private void OnDisable()
        {
            mPlaying = false;
        }

        private void Update()
        {
            if (!mPlaying || m_Loop)
            {
                return;
            }
            mTime += Time.deltaTime;
            if (mTime >= m_Duration)
            {
                mPlaying = false;
            }
        }
    }
}
