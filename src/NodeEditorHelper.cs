/*
 * Holds a private SportsNode reference and defines no behavior.
 */
using UnityEngine;

public class NodeEditorHelper : MonoBehaviour
{
    SportsNode node;
}
