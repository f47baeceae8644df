/*
 * Component that only stores an integer id.
 */
using UnityEngine;

public class itemId : MonoBehaviour
{
    public int id;
}
