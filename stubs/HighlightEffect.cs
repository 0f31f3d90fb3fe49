// Stand-in for the HighlightPlus outline asset (third party, not served): the component's
// enabled flag is the outline.
namespace HighlightPlus
{
    public class HighlightEffect : UnityEngine.MonoBehaviour { }
}
