using UnityEngine;

/// <summary>
/// A tool the crew carries; each tool sets its Weight in its constructor and ToolBackpack sums them.
/// </summary>
public class Tool : MonoBehaviour
{
    public int Weight;
}
