// Stand-in for Unity UI Extensions' UICircle (UnityEngine.UI.Extensions): a ring graphic that holds its fill percentage.
namespace UnityEngine.UI.Extensions
{
    public class UICircle : Graphic
    {
        [Range(0, 100)] public int fillPercent = 100;
    }
}
