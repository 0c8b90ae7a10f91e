/*
 * Holds the state for moving roles: counts, the right and fail markers with their text labels, the
 * position list and the queued MoveNum steps. MoveNum pairs a right count with a fail count.
 * MoveItem tracks one moving object's index, position and removal flag.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 角色移动
/// </summary>
public class RoleMove
{
    public int src_num;
    public int dis_num;
    public int move_num;
    public GameObject right_obj;
    public GameObject fail_obj;
    public Text right_txt;
    public Text fail_txt;
    public List<Vector3> list_pos = new List<Vector3>();
    public List<GameObject> list_right = new List<GameObject>();
    public List<GameObject> list_fail = new List<GameObject>();
    public List<MoveNum> move_list = new List<MoveNum>();
    public int total_num;
    public int fail_add_num;
    public int right_add_num;
}

public class MoveNum
{
    public int right_num;
    public int fail_num;
}

public class MoveItem
{
    public int index;
    public GameObject obj;
    public Vector3 pos;
    public bool is_remove;
}
