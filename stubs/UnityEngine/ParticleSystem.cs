// Stand-in for UnityEngine.ParticleSystem (Unity engine): particles as plain data, simple emission and ageing.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    [RequireComponent(typeof(ParticleSystemRenderer))]
    public sealed class ParticleSystem : Component {
        [Serializable]
        public struct MinMaxCurve {
            public float constantMax;

            public MinMaxCurve(float constant) {
                constantMax = constant;
            }
        }

        public struct EmissionModule {
            readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system) { this.system = system; }

            [Obsolete("rate property is deprecated. Use rateOverTime or rateOverDistance instead.")]
            public MinMaxCurve rate {
                get { return system.rate; }
                set { system.rate = value; }
            }
        }

        public struct Particle {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public float remainingLifetime { get; set; }

            [Obsolete("Please use Particle.remainingLifetime instead.")]
            public float lifetime {
                get { return remainingLifetime; }
                set { remainingLifetime = value; }
            }
        }

        internal MinMaxCurve rate = new MinMaxCurve(10f);
        [NonSerialized] List<Particle> particles = new List<Particle>();
        [NonSerialized] bool playing;
        [NonSerialized] float emitDebt;
        float m_startLifetime = 5f;

        public EmissionModule emission { get { return new EmissionModule(this); } }

        [Obsolete("startLifetime property is deprecated. Use main.startLifetime instead.")]
        public float startLifetime { get { return m_startLifetime; } }

        public int particleCount { get { return particles.Count; } }

        public void Play() { playing = true; }

        public int GetParticles(Particle[] output) {
            int n = Math.Min(output.Length, particles.Count);
            particles.CopyTo(0, output, 0, n);
            return n;
        }

        public void SetParticles(Particle[] input, int size) {
            particles.Clear();
            for (int i = 0; i < size && i < input.Length; i++) {
                particles.Add(input[i]);
            }
        }

        /// <summary>
        /// withChildren is ignored and only this system steps; Unity also simulates child particle
        /// systems when it is true.
        /// </summary>
        public void Simulate(float t, bool withChildren, bool restart) {
            if (restart) {
                particles.Clear();
            }
            playing = true;
            Step(t);
            playing = false;
        }

        internal void Step(float dt) {
            for (int i = particles.Count - 1; i >= 0; i--) {
                Particle p = particles[i];
                p.remainingLifetime -= dt;
                p.position += p.velocity * dt;
                if (p.remainingLifetime <= 0) {
                    particles.RemoveAt(i);
                } else {
                    particles[i] = p;
                }
            }
            if (playing) {
                emitDebt += rate.constantMax * dt;
                for (; emitDebt >= 1; emitDebt--) {
                    // New particles start at the origin with zero velocity, so they never move;
                    // Unity places and launches them by its shape and start-speed settings.
                    particles.Add(new Particle { position = Vector3.zero, remainingLifetime = m_startLifetime });
                }
            }
        }
    }
}
