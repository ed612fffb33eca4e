/*
 * Sinks a ship when it dies. DoDeath or StartSinking picks a random side (left or right) and a
 * random pitch mode (none, forwards or backwards), along with a random rotation speed and roll
 * threshold. It also records the starting height and sets startSink. From then on Update calls
 * SinkSides, which rolls the ship toward ±180 degrees, pitches it if a pitch mode was picked and
 * lowers it slowly; once the roll passes the threshold, it stops turning and lowers it much
 * faster. CheckShipDepth reads the Ship's size and calls Complete when the ship is far enough
 * below its start. Both steps do nothing until Start has found the Ship on the root object.
 */
using UnityEngine;
using System.Collections;


public class ShipDeath : Death
{
    /// <summary>
    /// Scales both downward speeds in SinkSides: SinkSpeed/20 units per second while rolling, and
    /// SinkSpeed × shipSize/20 after the threshold.
    /// </summary>
    public float SinkSpeed = 1;
    [HideInInspector]
    public bool isSubmerged = false;

    /// <summary>
    /// Z angle written to the ship each frame; MoveTowards walks it from 0 toward desiredSideBank,
    /// which SinkShip sets to -180 or 180.
    /// </summary>
    float currentSideBank = 0;
    float rotationSpeed = 5;

    /// <summary>
    /// Multiplies sideRotation into the X (pitch) change applied in SinkSides.
    /// </summary>
    float currentForwardBank = 10;

    float desiredSideBank = -170;

    Transform shipTransform;
    bool startSink = false,
       rotate = true;
    /// <summary>
    /// Roll in degrees past which rotation stops and the fast drop starts; SinkShip picks an
    /// integer in 80–109 with pitch, or 100–129 without.
    /// </summary>
    float sinkWhenReachedRotation;
    float shipYside,
        shipYfrontandBack;

    int SinkOnSide,
        SinkForwardsOrBackwards;
    float sinkSide = 0;

    float startY;

    bool complete;

    Ship shipRoot;

    float shipSize;

    IEnumerator Start()
    {
        // Waits one frame before looking up the Ship on the root object; until it is found,
        // SinkSides and CheckShipDepth return at once.
        yield return null;
        if (shipRoot == null)
        {
            shipRoot = transform.root.GetComponent<Ship>();
        }
    }

    void Update()
    {
        if (startSink)
        {
            SinkSides();
            CheckShipDepth();
        }
    }

    protected override void DoDeath()
    {
        StartSinking();
    }

    public void StartSinking()
    {
        complete = false;
        // A second call while already sinking does not pick new random values; only complete is
        // cleared.
        if (!startSink)
        {
            shipTransform = transform;
            SinkShip();
        }
    }

    void SinkShip()
    {
        // Random.Range with ints excludes the upper bound, so SinkOnSide is 1 (left) or 2 (right),
        // and SinkForwardsOrBackwards is 0 (no pitch), 1 or 2.
        SinkOnSide = Random.Range(1, 3);
        SinkForwardsOrBackwards = Random.Range(0, 3);
        switch (SinkOnSide)
        {
            case 1: //left

                desiredSideBank = -180;
                if (SinkForwardsOrBackwards != 0)
                {
                    sinkWhenReachedRotation = Random.Range(80, 110);
                    rotationSpeed = Random.Range(5, 11);
                    if (SinkForwardsOrBackwards == 1)
                    {
                        sinkSide = -0.2f;
                    }
                    else
                    {
                        sinkSide = 0.2f;
                    }
                }
                else
                {
                    sinkWhenReachedRotation = Random.Range(100, 130);
                    rotationSpeed = Random.Range(5, 8);
                }
                startSink = true;
                break;
            case 2: //right

                desiredSideBank = 180;
                if (SinkForwardsOrBackwards != 0)
                {
                    sinkWhenReachedRotation = Random.Range(80, 110);
                    rotationSpeed = Random.Range(5, 11);
                    if (SinkForwardsOrBackwards == 1)
                    {
                        sinkSide = -0.2f;
                    }
                    else
                    {
                        sinkSide = 0.2f;
                    }
                }
                else
                {
                    sinkWhenReachedRotation = Random.Range(100, 130);
                    rotationSpeed = Random.Range(5, 8);
                }
                startSink = true;
                break;
        }
        // Height at the start of sinking; CheckShipDepth measures the depth from it.
        startY = shipTransform.position.y;
    }

    void SinkSides()
    {
        if (shipTransform == null || shipRoot == null)
        {
            return;
        }

        float sideRotation = 0;
        float shipZ = shipTransform.localEulerAngles.z;
        // Euler angles come back in 0–360; this maps them to -180–180 so the left case can test a
        // negative roll, e.g. 350 becomes -10.
        shipZ = shipZ > 180 ? shipZ - 360 : shipZ;

        if (rotate)
        {
            // Banking
            if (SinkOnSide == 1)
            {
                if (desiredSideBank != currentSideBank)
                {
                    // Turns at rotationSpeed degrees per second, e.g. at rotationSpeed 8 a
                    // 100-degree threshold is reached after about 12.5 seconds.
                    currentSideBank = Mathf.MoveTowards(currentSideBank, desiredSideBank, Time.deltaTime * rotationSpeed);
                }
            }
            if (SinkOnSide == 2)
            {
                if (desiredSideBank != currentSideBank)
                {
                    currentSideBank = Mathf.MoveTowards(currentSideBank, desiredSideBank, Time.deltaTime * rotationSpeed);
                }
            }
        }
        if (rotate)
        {
            if (SinkForwardsOrBackwards != 0) //forwards or backwards
            {
                // Pitch change per frame: with sinkSide -0.2 and rotationSpeed 10 this is -0.2 ×
                // deltaTime, which the final rotation step multiplies by currentForwardBank 10,
                // adding 2 degrees per second to X.
                sideRotation = ((sinkSide) * rotationSpeed / 10) * Time.deltaTime;
                // Extra fall used only in pitch modes; the field keeps its last value once rotate
                // turns false.
                shipYfrontandBack = Time.deltaTime * SinkSpeed / 5;
            }
        }

        // Once the bank passes the random threshold, rotation stops and the ship drops faster, in
        // proportion to its size as CheckShipDepth reads it.
        if (SinkOnSide == 1 && shipZ < -sinkWhenReachedRotation && shipZ < 0
            || SinkOnSide == 2 && shipZ > sinkWhenReachedRotation)
        {
            rotate = false;
            // With shipSize 100 and SinkSpeed 1 this drops 5 units per second, against 0.05 while
            // still rolling.
            shipYside = Time.deltaTime * SinkSpeed * (shipSize / 20);
            if (SinkForwardsOrBackwards == 1) //forward
            {
                sinkSide = -0.3f;
            }
            else if (SinkForwardsOrBackwards == 2) //backwards
            {
                sinkSide = 0.3f;
            }
        }
        else
        {
            shipYside = Time.deltaTime * SinkSpeed / 20;
        }
        shipTransform.position = new Vector3(shipTransform.position.x, shipTransform.position.y - shipYside - shipYfrontandBack, shipTransform.position.z);
        // Z is set outright from currentSideBank, while X is changed relative to its current
        // value.
        shipTransform.localEulerAngles = new Vector3(transform.localEulerAngles.x - sideRotation * currentForwardBank, transform.localEulerAngles.y, currentSideBank);
    }

    void CheckShipDepth()
    {
        if (shipTransform == null || shipRoot == null)
        {
            return;
        }

        // Read every frame, so SinkSides, which runs first in Update, uses the size from the
        // previous frame's call.
        shipSize = shipRoot.ShipSize;
        // A ShipSize of zero would end the sink at once (and stop the drop in SinkSides), so 100 is
        // used in its place.
        if (shipSize == 0)
        {
            shipSize = 100;
        }

        if (!isSubmerged)
        {
            // Submerged once the ship is 1.2 × shipSize below startY, e.g. 120 units for size 100;
            // isSubmerged keeps Complete from being called again on later frames.
            if (shipTransform.position.y < startY + (-shipSize + -shipSize / 5))
            {
                isSubmerged = true;
                Complete();
            }
        }
    }
}
