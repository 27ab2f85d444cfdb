/*
 * Unity component holding right- and left-hand transforms; Start and Update do nothing.
 */
using UnityEngine;

public class PlayerModel : MonoBehaviour {
    public Transform m_righthand;
    public Transform m_lefthand;

    private void Start() {}
    private void Update() {}
}
