/*
 * Plays one reel symbol's visual effects through DOTween tweens and sprite shader swaps. Awake
 * records the rest scale. Play resets the transform, optionally spawns the FX prefab with its
 * sound, then runs the chosen event. Restart undoes transform tweens, restores the default sprite
 * shader and destroys the last FX clone.
 */
using UnityEngine;
using DG.Tweening;

public class SlotSymbolCtrl : MonoBehaviour
{
    public GameObject goFX;
    private Animator[] animators;
    private GameObject cloneFx = null;
    public SymbolEvent symbolEvent = SymbolEvent.None;
    public bool UsingFx_WinLoop = false; 

    /// <summary>
    /// Rest scale taken in Awake; ResetTransform and the ZoomIn return tween both go back to it.
    /// </summary>
    private Vector3 localScale = Vector3.zero;
    public bool UsingFx_Snap = true;
    public string fxSound = string.Empty;

    public enum SymbolEvent
    {
        None,
        Bright,
        Gray,
        Rotate,
        PunchScale,
        ZoomIn,
        Shine
    }

    void Awake()
    {
        localScale = transform.localScale;
        animators = transform.GetComponentsInChildren<Animator>();
    }

    void ResetTransform()
    {
        // Kills running tweens without completing them, so scale and rotation jump straight back
        // to rest.
        transform.DOKill(false);
        transform.localScale = localScale;
        transform.localEulerAngles = Vector3.zero;
    }

    void OnEnable()
    {
        SpriteRenderer[] srs = transform.GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer sr in srs)
        {
            // Reading material gives each renderer its own material instance, so shader swaps here
            // and in Play affect only this symbol.
            sr.material.shader = Shader.Find("Sprites/Default"); 
        }
    }

    public void Play()
    {
        Play(symbolEvent);
    }

    public void Play(SymbolEvent _event)
    {
        ResetTransform();

        if (goFX != null)
        {
            // The clone is placed at the symbol's position offset by the prefab's own position and
            // is destroyed after 3 seconds. cloneFx keeps only the latest clone, so Restart can
            // remove it early.
            cloneFx = Instantiate(goFX) as GameObject;
            cloneFx.transform.position = transform.position + cloneFx.transform.localPosition;
            Destroy(cloneFx, 3f);

            if (iGoSingleTone<AudioToolkitEx>.Instance != null && !string.IsNullOrEmpty(fxSound))
            {
                iGoSingleTone<AudioToolkitEx>.Instance.Play(fxSound);
            }
        }

        if (_event == SymbolEvent.Bright)
        {
            SpriteRenderer[] srs = transform.GetComponentsInChildren<SpriteRenderer>();
            foreach (SpriteRenderer sr in srs)
            {
                sr.material.shader = Shader.Find("SolreDor/SpriteFX (Gray&Bright)");
                // _Intensity rises to 2 over 0.5 s, then falls to 1 over 1 s starting at 0.5 s,
                // taking 1.5 s in all.
                sr.material.DOFloat(2f, "_Intensity", 0.5f);
                sr.material.DOFloat(1f, "_Intensity", 1.0f).SetDelay(0.5f);
            }
        }
        else if (_event == SymbolEvent.Gray)
        {
            SpriteRenderer[] srs = transform.GetComponentsInChildren<SpriteRenderer>();
            foreach (SpriteRenderer sr in srs)
            {
                sr.material.shader = Shader.Find("SolreDor/SpriteFX (Gray&Bright)");
                // _EffectAmount goes to 1 in 0.2 s, then back to 0 over 0.5 s, taking 0.7 s in
                // all.
                sr.material.DOFloat(1f, "_EffectAmount", 0.2f);
                sr.material.DOFloat(0f, "_EffectAmount", 0.5f).SetDelay(0.2f);
            }
        }
        else if (_event == SymbolEvent.Rotate)
        {
            // Adds 720 degrees about the local Y axis in 0.6 s, which is two full turns ending at
            // the starting orientation.
            transform.DORotate(new Vector3(0f, 720f, 0f), 0.6f, RotateMode.LocalAxisAdd);
        }
        else if (_event == SymbolEvent.PunchScale)
        {
            // When the punch finishes, the symbol snaps back to its rest transform.
            transform.DOPunchScale(new Vector3(0.4f, 0.4f, 0f), 0.5f, 10, 1).SetEase(Ease.InSine).OnComplete
                (
                    delegate { ResetTransform(); }
                );
        }
        else if (_event == SymbolEvent.ZoomIn)
        {
            // ZoomIn scales to an absolute 1.2, then back to the rest scale.
            transform.DOScale(new Vector3(1.2f, 1.2f, 1f), 0.4f).SetEase(Ease.InSine);
            // Starts at 1 s, so after the 0.4 s grow the symbol holds at 1.2 for 0.6 s before the
            // 0.2 s return.
            transform.DOScale(localScale, 0.2f).SetEase(Ease.OutBack).SetDelay(1f);
        }
        else if (_event == SymbolEvent.Shine)
        {
            SpriteRenderer[] srs = transform.GetComponentsInChildren<SpriteRenderer>();
            foreach (SpriteRenderer sr in srs)
            {
                // Shine only swaps the shader, which stays until Restart or OnEnable restores
                // Sprites/Default.
                sr.material.shader = Shader.Find("SolreDor/LogoShine"); 
            }
        }
    }

    public void Stop()
    {
    }

    public void Restart()
    {
        ResetTransform();
        // Back to the default sprite shader, undoing Bright, Gray or Shine.
        OnEnable();

        if (cloneFx != null)
        {
            Destroy(cloneFx);
            cloneFx = null;
        }
    }
}
