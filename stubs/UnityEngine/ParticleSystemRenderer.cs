// Part of the engine stand-in (Unity is not rebuilt): the renderer of a particle system (materials only).
namespace UnityEngine
{
    public sealed class ParticleSystemRenderer : Renderer
    {
    }
}
