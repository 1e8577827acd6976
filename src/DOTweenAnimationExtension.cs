/*
 * Adds DOTweenAnimation extensions that restart or reverse tweens by id, optionally re-basing them
 * on the element's current UI position first.
 */
using DG.Tweening;
using System.Collections.Generic;

public static class DOTweenAnimationExtension
{
    public static void DORestartUITweenById(this DOTweenAnimation animation, string id, bool fromHere)
    {
        if (fromHere)
        {
            ReEvaluateRelativeTween(animation, id);
        }
        // The third argument makes the restart include each tween's delay.
        DOTween.Restart(animation.gameObject, id, true); 
    }

  
    private static void ReEvaluateRelativeTween(DOTweenAnimation animation, string id)
    {
        List<Tween> tweens = animation.GetTweens();
        for (int i = 0; i < tweens.Count; i++)
        {
            // A sequence is not a Tweener and a tween may have no id; neither is changed.
            var t = tweens[i] as Tweener;
            if (t != null && id.Equals(t.id))
            {              
                // Each matching tween now starts from the RectTransform's current
                // anchoredPosition3D, so the restart runs from where the element is.
                t.ChangeStartValue(animation.GetComponent<UnityEngine.RectTransform>().anchoredPosition3D);
            }
        }
    }

    public static void DOPlayBackwardById(this DOTweenAnimation animation, string id, bool fromHere)     {      

        // Reverses every tween with this id anywhere in DOTween, not only those on this
        // animation's object.
        DOTween.PlayBackwards(id);      
       
    }

}
