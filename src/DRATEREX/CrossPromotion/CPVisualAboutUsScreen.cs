/*
 * Groups the Unity UI references an about-us screen needs into serializable classes, so each group
 * can appear as a nested field in the Inspector and be filled in there. The classes only hold
 * references and run no logic. The newsletter and rate-us blocks inherit the shared block object,
 * button and image fields from one base class.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DRATEREX.CrossPromotion {

    [Serializable]
    public class CPAboutUSConnectWithPandaBlockVisual {
    
        public Text privacyPolicyText;
        public Text supportText;
        public Text informationText;
        public Text conectWithPandaTitle;
        public Text conectWithPandaDescription;
        /// <summary>
        /// Hidden from the Inspector but still serialized, and it starts as an empty list rather
        /// than null.
        /// </summary>
        [HideInInspector]
        public List<GameObject> socialLinks = new List<GameObject>();
        public Transform panelForSocialMediaButtons;
        public GameObject defaultSocialMediaButton;
    }

    [Serializable]
    public class CPAbaoutUSLearnMoreAboutZenleTixBlockVisual {

        public Text learnMoreAboutUsTitle;
        public Text learnMoreAboutUsDescription;
        public Text learnMoreAboutUsButtonTxt;
        public Text learnMoreAboutUsButtonURL;
    }

    [Serializable]
    public class CPAbaoutUSBlockVisual {

        public GameObject BlockObject;
        public Text buttonText;
        public Image frontImage;
        public Image buttonColor;
        public Image bgImage;
    }


    /// <summary>
    /// Carries every base block field plus its own title and description texts.
    /// </summary>
    [Serializable]
    public class CPVisualNewsletterBlock : CPAbaoutUSBlockVisual {
        public AboutUsBlockType aboutUsBlockType;
        public Text newsletterTitle;
        public Text newsletterDescription;


    }

    [Serializable]
    public class CPDataRateUsBlock : CPAbaoutUSBlockVisual {

        public Text rateDescription;
        public Text rateUsTitle;
    }

    [Serializable]
    public class CPAbaoutUSFooterVisual {
        public Text footerText;
        public Image footerBGColor;
    }
}
