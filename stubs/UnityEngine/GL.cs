// Part of the engine stand-in (Unity is not rebuilt): the graphics-library helpers that code calls.
// The stand-in follows OpenGL conventions, so the GPU projection is the projection itself.
namespace UnityEngine
{
    public static class GL
    {
        public static Matrix4x4 GetGPUProjectionMatrix(Matrix4x4 proj, bool renderIntoTexture)
        {
            return proj;
        }
    }
}
