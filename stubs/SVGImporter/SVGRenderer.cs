// Stand-in for SVG Importer (a vector-graphics plug-in, not rebuilt): a component showing an SVGAsset in the world;
// it holds the asset and draws nothing.
using UnityEngine;
using UnityEngine.EventSystems;

namespace SVGImporter
{
    public class SVGRenderer : UIBehaviour
    {
        [SerializeField]
        private SVGAsset _vectorGraphics;

        public SVGAsset vectorGraphics
        {
            get { return _vectorGraphics; }
            set { _vectorGraphics = value; }
        }
    }
}
