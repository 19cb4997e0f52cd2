using UnityEngine;


public class DontDestroyOnLoad : MonoBehaviour
{
    void Awake()
    {
        DontDestroyOnLoad(gameObject.transform.root.gameObject);
    }
    
    
    // Start is called before the first frame update
    void Start()
    {
        
    }
}
