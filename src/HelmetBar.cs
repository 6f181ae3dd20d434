using UnityEngine;

/// <summary>
/// The base of the helmet's gauges, such as OxygenBar; nothing calls a member of it, so it declares none.
/// </summary>
public class HelmetBar : MonoBehaviour
{
}
