/*
 * Plays short particle bursts for game events from a fixed set of scene particle systems, choosing
 * one system per ParticleType value. Awake records the first instance in the static Instance field
 * and caches the RectTransform of every system. EmitParticles moves the chosen system to the
 * requested position and emits the requested number of particles in one burst. Each type maps to a
 * single system, so successive bursts of one type reuse that same system at whatever position was
 * set last.
 */
using Types;
using UnityEngine;

namespace Level
{
    public class ParticleManager : MonoBehaviour
    {
        [SerializeField] private ParticleSystem _cash;
        [SerializeField] private ParticleSystem _education;
        [SerializeField] private ParticleSystem _happiness;
        [SerializeField] private ParticleSystem _health;
        [SerializeField] private ParticleSystem _confetti;
        [SerializeField] private ParticleSystem _fries1;
        [SerializeField] private ParticleSystem _fries2;
        [SerializeField] private ParticleSystem _fries3;
        [SerializeField] private ParticleSystem _icecube1;
        [SerializeField] private ParticleSystem _icecube2;
        /// <summary>
        /// Set by the first instance to run Awake. Later instances do not replace it, and nothing
        /// here clears it.
        /// </summary>
        public static ParticleManager Instance;
        
        /// <summary>
        /// Cached in Awake so emitting does not look up the component each time. Every assigned
        /// particle system needs a RectTransform, or its cached value is null and emitting that
        /// type throws.
        /// </summary>
        private RectTransform _cashTransform;
        private RectTransform _educationTransform;
        private RectTransform _happinessTransform;
        private RectTransform _healthTransform;
        private RectTransform _confettiTransform;
        private RectTransform _friesTransform1;
        private RectTransform _friesTransform2;
        private RectTransform _friesTransform3;
        private RectTransform _iceCubeTransform1;
        private RectTransform _iceCubeTransform2;

        /// <summary>
        /// Gives callers the happiness particle system itself, for uses beyond EmitParticles.
        /// </summary>
        public ParticleSystem Happiness
        {
            get { return _happiness; }
        }

        void Awake()
        {
            // Uses Unity's object truth test, so an Instance whose object has been destroyed also
            // counts as missing and is replaced.
            if (!Instance)
            {
                Instance = this;
            }
            
            _cashTransform = _cash.GetComponent<RectTransform>();
            _educationTransform = _education.GetComponent<RectTransform>();
            _happinessTransform = _happiness.GetComponent<RectTransform>();
            _healthTransform = _health.GetComponent<RectTransform>();
            _confettiTransform = _confetti.GetComponent<RectTransform>();
            _friesTransform1 = _fries1.GetComponent<RectTransform>();
            _friesTransform2 = _fries2.GetComponent<RectTransform>();
            _friesTransform3 = _fries3.GetComponent<RectTransform>();
            _iceCubeTransform1 = _icecube1.GetComponent<RectTransform>();
            _iceCubeTransform2 = _icecube2.GetComponent<RectTransform>();
        }

        /// <summary>
        /// Position is applied as the transform's world position just before emitting. Example:
        /// CASH with count 10 moves the cash system to that position and releases 10 particles at
        /// once.
        /// </summary>
        public void EmitParticles(ParticleType particleType, int count, Vector3 position)
        {
            switch (particleType)
            {
                case ParticleType.CASH:
                    _cashTransform.position = position;
                    _cash.Emit(count);
                    break;
                case ParticleType.HEALTH:
                    _healthTransform.position = position;
                    _health.Emit(count);
                    break;
                case ParticleType.HAPPINESS:
                    _happinessTransform.position = position;
                    _happiness.Emit(count);
                    break;
                case ParticleType.EDUCATION:
                    _educationTransform.position = position;
                    _education.Emit(count);
                    break;
                case ParticleType.CONFETTI:
                    _confettiTransform.position = position;
                    _confetti.Emit(count);
                    break;
                case ParticleType.FRIES1:
                    _friesTransform1.position = position;
                    _fries1.Emit(count);
                    break;
                case ParticleType.FRIES2:
                    _friesTransform2.position = position;
                    _fries2.Emit(count);
                    break;
                case ParticleType.FRIES3:
                    _friesTransform3.position = position;
                    _fries3.Emit(count);
                    break;
                case ParticleType.ICECUBE1:
                    _iceCubeTransform1.position = position;
                    _icecube1.Emit(count);
                    break;
                case ParticleType.ICECUBE2:
                    _iceCubeTransform2.position = position;
                    _icecube2.Emit(count);
                    break;
                // Any type without a case logs an error and emits nothing.
                default:
                    Debug.LogError("ParticleType not found");
                    break;

            }
        }
    }
}
