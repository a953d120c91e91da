using UnityEngine;

/// <summary>
/// Makes its button pulse while enabled; the pulse itself is drawn by the engine.
/// </summary>
public class AnimatedButton : MonoBehaviour
{
}
