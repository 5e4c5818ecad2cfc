/*
 * Holds a particle array, and IsParticlesValid reports only whether that array is non-null.
 */
using UnityEngine;

public class ParticleDotFX : MonoBehaviour
{
    public Particle[] XDotsParticles { get; set; }

    public bool IsParticlesValid()
    {
        return XDotsParticles != null;
    }
}
