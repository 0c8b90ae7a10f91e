/*
 * Links a role's scene object to its position index, facing direction, ownership flag and uid.
 */
using UnityEngine;

public class Role
{
    public GameObject obj;
    public int pos_index;
    public int direction;
    public bool is_me;
    public int uid;
}
