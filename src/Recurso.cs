/*
 * Holds one resource stack: type, count, icon and its UI slot, if any.
 */
using UnityEngine;

public class Recurso : MonoBehaviour
{
    public GameController.Recurso tipoRecurso;
    public int quantidade;
    public Sprite sprite;
    public SlotInventarioUI slotInventarioUI;
}
