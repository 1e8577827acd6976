// Stand-in for SVG Importer (a vector-graphics plug-in, not rebuilt): a UI graphic showing an SVGAsset; it holds the
// asset and draws nothing.
using UnityEngine;
using UnityEngine.UI;

namespace SVGImporter
{
    public class SVGImage : MaskableGraphic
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
