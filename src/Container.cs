using UnityEngine;

public class Container : MonoBehaviour
{
    Transform tr;
    float tY;

    //перемещение контейнера на положение в корабле
    public void Go(Transform v, float y, Vector3 pos)
    {
        gameObject.SetActive(true);
        // Height is measured from the ship's child 1. Parenting to child 0 makes the container
        // follow the ship.
        transform.position = new Vector3(pos.x, v.GetChild(1).position.y + y, 0);
        transform.eulerAngles = Vector3.zero;
        transform.SetParent(v.GetChild(0));
    }//Go

}//class
