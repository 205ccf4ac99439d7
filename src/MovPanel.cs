/*
 * Slides one panel between two anchors. Start puts it on upPanel, MoveMenu starts a move toward
 * the other anchor, and Update eases it there each frame, flipping the direction once it arrives.
 */
using UnityEngine;
using UnityEngine.UI;

public class MovPanel : MonoBehaviour
{
    public Transform movingPanel;
    public Transform upPanel;
    public Transform downPanel;

    private bool moving;
    private bool upMove;

    private bool availableChange;
    
    private Vector3 velocity = Vector3.zero;
    private float smoothTime;
    
    void Start()
    {
        movingPanel.transform.position = upPanel.transform.position;
        moving = false;
        upMove = false;
        availableChange = true;
        smoothTime = 0.1f;
    }

    // Update is called once per frame
    void Update()
    {
        if (moving)
        {
            Vector3 destination = downPanel.transform.position;
            if (upMove)
            {
                destination = upPanel.transform.position;
            }

            movingPanel.transform.position = Vector3.SmoothDamp(movingPanel.transform.position, destination, ref velocity, smoothTime);
            // Within 0.1 units the move ends; the panel is left there rather than snapped onto the
            // anchor.
            if (Vector3.Distance(movingPanel.transform.position, destination) < .1f)
            {
                moving = false;
                upMove = !upMove;
                availableChange = true;
            }   
        }
    }

    public void MoveMenu()
    {
        // Calls made while a move is running are ignored.
        if (availableChange)
        {
            moving = true;
            availableChange = false;            
        }
    }
}
