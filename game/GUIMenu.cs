/*
 * Empty GUILayer subclass; declares no members and inherits all behaviour.
 */
using UnityEngine;

public class GUIMenu : GUILayer {

}
