/*
 * Declares one method, OnCenter, which takes an int index; each implementer decides how it handles
 * that index.
 */
using UnityEngine.UI;

public interface IScrollRect
{

    void OnCenter(int index);
}
