/*
 * Declares WebSocketUnityCSharp as a public class with no fields or methods.
 */
using UnityEngine;

public class WebSocketUnityCSharp
{
}
