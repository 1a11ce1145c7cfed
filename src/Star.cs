/*
 * Fades this object's renderer material to fully transparent over half a second once the object
 * starts, using a coroutine that changes only the colour's alpha, one step per frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Star : MonoBehaviour
{
    void Start()
    {
        StartCoroutine(FadeTo(0.0f, 0.5f));
    }
    // Update is called once per frame
    void Update()
    {
            
    }

    private IEnumerator FadeTo(float aValue, float aTime)
    {
        float alpha = transform.GetComponent<Renderer>().material.color.a;
 
        // t grows by deltaTime/aTime each frame, so at 60 fps with aTime 0.5 it rises by about
        // 1/30 per frame and the loop runs for roughly 30 frames.
        for (float t = 0.0f; t < 1.0f; t += Time.deltaTime/aTime)
        {
            Color newColor = new Color(transform.GetComponent<Renderer>().material.color.r, transform.GetComponent<Renderer>().material.color.g,transform.GetComponent<Renderer>().material.color.b,Mathf.Lerp(alpha,aValue,t));
             transform.GetComponent<Renderer>().material.color = newColor;
             yield return null;                        
        }
    }
}
