/*
 * Pairs a resource type with a quantity, as a plain data holder.
 */
using UnityEngine;

public class RecursosNecessariosUI : MonoBehaviour
{
    public GameController.Recurso tipoRecurso;
    public int quantidade;
}
