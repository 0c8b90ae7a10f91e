/*
 * At start, empties both player parents and fills each with 40 pre_player copies in a three-column
 * grid.
 */
using UnityEngine;

public class Answer : MonoBehaviour
{
    public GameObject player_left, player_right;
    public GameObject pre_player;

    // Start is called before the first frame update
    void Start()
    {
        InitPlayers(player_left);
        InitPlayers(player_right);
    }

    void InitPlayers(GameObject parent)
    {
        RemoveAllChildren(parent.transform);
        int x = -120;
        int y = 470;
        for (int i = 0; i < 40; i++)
        {
            GameObject p = Instantiate(pre_player, parent.transform);
            p.transform.localPosition = new Vector2(x, y);
            x += 120;
            // Columns run -120, 0, 120, then wrap down 140, so 40 items give 13 rows of three plus
            // one at y = -1350.
            if (x > 120)
            {
                x = -120;
                y -= 140;
            }
        }
    }
    
    void RemoveAllChildren(Transform tf)
    {
        while (tf.childCount > 0)
        {
            // Immediate removal shrinks childCount on each pass; a deferred Destroy would leave it
            // unchanged and the loop would never end.
            DestroyImmediate(tf.GetChild(0).gameObject);
        }
    }
    
    // Update is called once per frame
    void Update()
    {

    }
}
