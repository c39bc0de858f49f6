/*
 * Base for screen views: it gives subclasses empty virtual Unity callbacks to override, and
 * ShowView and HideView, which only switch the GameObject's active state.
 */
using UnityEngine;

public class BaseView : MonoBehaviour
{
    virtual public void Awake ()
    {
    }

    virtual public void Start ()
    {
    }
    virtual public void OnEnable ()
    {
    }
    virtual public void OnDisable ()
    {
    }
    virtual public void Update ()
    {
    }
    virtual public void ShowView ()
    {
        gameObject.SetActive (true);
    }

    virtual public void HideView ()
    {
        gameObject.SetActive (false);
    }
}
