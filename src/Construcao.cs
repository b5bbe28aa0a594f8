/*
 * Colors a placement ghost and decides whether it may be placed. Each frame it checks a box around
 * the object for a collider tagged Descarregar_Carga, and casts a short forward ray for a collider
 * tagged posEstrutura, storing the verdict in espacoOK. VerificaConstrucaoEmArea runs before
 * Identifica_PosEstrutura, so the area check uses the posEstrutura found on the previous frame.
 */
using UnityEngine;

public class Construcao : MonoBehaviour
{
    public Material materialFicticio;
    public bool espacoOK;
    public Transform posEstrutura;

    void Start()
    {
        
    }

    void Update()
    {
        VerificaConstrucaoEmArea();
        Identifica_PosEstrutura();
    }

    Collider[] hitColliders;
      
    void VerificaConstrucaoEmArea()
    {
        // Half extents of 0.49 make a 0.98-unit cube, just inside the 1-unit cube that
        // OnDrawGizmos draws. If nothing overlaps, the loop never runs, so the color and espacoOK
        // keep their last values.
        hitColliders = Physics.OverlapBox(transform.position, new Vector3(0.49f, 0.49f, 0.49f));
        foreach (var hitCollider in hitColliders)
        {
            if (hitCollider.CompareTag("Descarregar_Carga") || posEstrutura == null)
            {
                materialFicticio.color = new Color(1, 0, 0, 0.5f);
                materialFicticio.SetColor("_EmissionColor", Color.red);
                espacoOK = false;
                break;
            }
            else
            {
                materialFicticio.color = new Color(0.357f, 0.702f, 0.867f, 0.5f); 
                Color normalColor = new Color(0.1480776f, 0.3499663f, 0.4433962f);
                materialFicticio.SetColor("_EmissionColor", normalColor);
                espacoOK = true;
            }
        }
    }

    void Identifica_PosEstrutura()
    {
        if(Physics.Raycast(transform.position, transform.forward / 2, out RaycastHit hit, 1))
        {
            if (hit.collider.CompareTag("posEstrutura"))
            {
                posEstrutura = hit.collider.transform;
            }
            else
            {
                posEstrutura = null;
            }
        }
        else
        {
            posEstrutura = null;
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireCube(transform.position, new Vector3(1, 1, 1));
        
    }

}
