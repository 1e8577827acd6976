// Stand-in for SVG Importer (a vector-graphics plug-in, not rebuilt): an imported SVG file, a blank placeholder.
using UnityEngine;

namespace SVGImporter
{
    public class SVGAsset : ScriptableObject
    {
    }
}
