/*
 * Keeps an endless strip of rooms laid end to end along +x under this object. Start places the
 * depart room and four random pool rooms in a chain. Each frame it flags which rooms touch the
 * main camera's frustum, destroys stale rooms at the front, and appends one random room once the
 * last room is visible. trackedRooms stays in x order, so each room is placed from the one before
 * it.
 */
using System.Collections.Generic;
using UnityEngine;

public class InfiniteRoomSystem : MonoBehaviour
{
    const int InitialRoomsCount = 5;

    public GameObject[] roomPool;
    public GameObject departRoom;

    List<TrackedRoom> trackedRooms;

    class TrackedRoom
    {
        public GameObject roomObject;
        public Room       room;

        public bool isVisible;

        /// <summary>
        /// Caches the Room component, so every depart and pool prefab needs one, since its bounds
        /// drive both placement and visibility.
        /// </summary>
        public TrackedRoom(GameObject roomObject, bool isVisible)
        {
            this.roomObject = roomObject;
            this.isVisible  = isVisible;
            this.room       = roomObject.GetComponent<Room>();
        }
    };

    GameObject GenerateNextRoom()
    {
        // Random.Range with ints excludes the upper bound, so any pool entry can be picked; an
        // empty pool makes index 0 out of range.
        int randomIndex = Random.Range(0, roomPool.Length);
        return Instantiate(roomPool[randomIndex]);
    }

    float GetOffsetBetweenRooms(Room roomA, Room roomB)
    {
        // Half of each room's width plus the previous room's bounds centre x; e.g. widths 10 and 6
        // with centre x 2 give 5 + 3 + 2 = 10.
        return roomA.roomBounds.size.x / 2 + roomB.roomBounds.size.x / 2 + roomA.roomBounds.center.x;
    }

    void ApplyOffsetFromPrevious(GameObject previousRoomObject, GameObject currentRoomObject)
    {
        Room previousRoom = previousRoomObject.GetComponent<Room>();
        Room currentRoom = currentRoomObject.GetComponent<Room>();

        currentRoomObject.transform.position = previousRoomObject.transform.position + Vector3.right * GetOffsetBetweenRooms(previousRoom, currentRoom);
    }

    void applyInitialOffsets()
    {
        for (int i = 1; i < trackedRooms.Count; i++)
        {
            ApplyOffsetFromPrevious(trackedRooms[i - 1].roomObject, trackedRooms[i].roomObject);
        }
    }

    GameObject SpawnNewRoom()
    {
        GameObject newRoom = GenerateNextRoom();
        newRoom.transform.SetParent(this.transform);
        // New rooms start flagged visible and unpositioned; callers apply the offset, and the next
        // UpdateRoomVisibility sets the real flag.
        trackedRooms.Add(new TrackedRoom(newRoom, true));

        return newRoom;
    }

    void InstanciateInitialRooms()
    {
        trackedRooms = new List<TrackedRoom>();

        GameObject startRoom = Instantiate(departRoom);
        startRoom.transform.SetParent(this.transform);
        trackedRooms.Add(new TrackedRoom(startRoom, true));

        for (int i = 1; i < InitialRoomsCount; i++)
        {
            SpawnNewRoom();
        }
    }

    void SetupInitialRooms()
    {
        InstanciateInitialRooms();
        applyInitialOffsets();
    }

    // Start is called before the first frame update
    void Start()
    {
        SetupInitialRooms();
    }

    void CleanRoomsAtBeginning()
    {
        int lastInvisibleRoomIndex = -1;

        for (int i = 0; i < trackedRooms.Count; i++)
        {
            if (trackedRooms[i].isVisible)
            {
                // Keeps one hidden room before the first visible one: if index 3 is the first
                // visible, this is 2, rooms 0 and 1 are destroyed and room 2 stays.
                lastInvisibleRoomIndex = i - 1;
                break;
            }
        }

        if (lastInvisibleRoomIndex >= 0 && !trackedRooms[lastInvisibleRoomIndex].isVisible)
        {
            for (int i = 0; i < lastInvisibleRoomIndex; i++)
            {
                Destroy(trackedRooms[i].roomObject);
            }

            trackedRooms.RemoveRange(0, lastInvisibleRoomIndex);
        }
    }

    void MakeSureThereIsOneNewRoomAfterVisibles()
    {
        int lastRoomIndex = trackedRooms.Count - 1;

        if (trackedRooms.Count > 1 && trackedRooms[lastRoomIndex].isVisible)
        {
            SpawnNewRoom();
            ApplyOffsetFromPrevious(trackedRooms[lastRoomIndex].roomObject, trackedRooms[lastRoomIndex + 1].roomObject);
        }
    }

    void ReplaceUnusedRoomsWithNew()
    {
        CleanRoomsAtBeginning();
        MakeSureThereIsOneNewRoomAfterVisibles();
    }

    // Returns true if roomVisibility has changed
    bool UpdateRoomVisibility()
    {
        bool visibilityChanged = false;

        foreach (var trackedRoom in trackedRooms)
        {
            Vector3 roomPosition = trackedRoom.roomObject.transform.position;

            var bounds = trackedRoom.room.roomBounds;
            // The bounds are local to the room, so only the room's position is added; its rotation
            // and scale are not applied.
            bounds.center = bounds.center + roomPosition;

            bool isVisible = GeometryUtility.TestPlanesAABB(GeometryUtility.CalculateFrustumPlanes(Camera.main), bounds);

            if(trackedRoom.isVisible != isVisible)
            {
                visibilityChanged = true;
            }

            trackedRoom.isVisible = isVisible;
        }
        
        return visibilityChanged;
    }

    // Update is called once per frame
    void Update()
    {        
        UpdateRoomVisibility();
        ReplaceUnusedRoomsWithNew();
    }
}
