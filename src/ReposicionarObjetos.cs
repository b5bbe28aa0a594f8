using UnityEngine;

/// <summary>
/// OnClick and Clicando have empty bodies, so calling them has no effect.
/// </summary>
public class ReposicionarObjetos : MonoBehaviour
{    
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void OnClick()
    {
    }

    public void Clicando()
    {        
    }
}
