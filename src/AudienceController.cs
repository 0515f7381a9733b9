/*
 * Fills the stands with spectators once, at start. GenerateEmptySeats builds a pool of seat
 * positions and facings on all four sides of the field. SpawnSpectators then draws
 * numberOfSpectators seats from that pool at random, without replacement, and places a prefab with
 * a random material on each. The pool must exist before spawning, and it shrinks with every seat
 * taken.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudienceController : MonoBehaviour {

    public GameObject spectatorPrefab;
    public GameObject spectatorsInScene;
    public List<Material> spectatorMaterials;
	public int numberOfSpectators;

    private List<Seat> _emptySeats;
    private List<GameObject> _spectators;

    /// <summary>
    /// y1 to y3 are the base heights of the three tiers. z1 to z3 are their distances from the
    /// centre along z on the long sides, and x1 to x3 along x on the short sides. unitSpacing
    /// separates blocks of seats, and the other spacings separate seats within a block.
    /// </summary>
    private float y1 = 4.23f;
    private float y2 = 9.2f;
    private float y3 = 14.2f;
    private float x1 = 90.32f;
    private float x2 = 100.4f;
    private float x3 = 110.4f;
    private float z1 = 65.5f;
    private float z2 = 75.38f;
    private float z3 = 85.38f;
    private float heightSpacing = 1.22f;
    private float sideSpacing = 2.5f;
    private float backSpacing = 2.5f;
    private float unitSpacing = 9.97f;

	// Use this for initialization
	void Start () {
		spectatorsInScene.SetActive(true);
		GenerateEmptySeats();
		SpawnSpectators();
	}

    void SpawnSpectators()
    {
        _spectators = new List<GameObject>();
        // The pool holds 1548 seats: 900 on the long sides and 648 on the short sides. A larger
        // numberOfSpectators empties the list, and then Random.Range(0, 0) returns 0 and indexing
        // the empty list throws. spectatorMaterials must likewise be non-empty.
        for (int i = 0; i < numberOfSpectators; i++)
        {
            var seat = GetRandomEmptySeat();
            GameObject spectatorPrefabInstance = (GameObject)Instantiate(spectatorPrefab, seat.position, seat.rotation);
            // Random.Range with ints excludes its maximum, so every index of the list can be
            // picked. Assigning .material gives this instance its own material.
            spectatorPrefabInstance.GetComponentInChildren<MeshRenderer>().material = spectatorMaterials[Random.Range(0, spectatorMaterials.Count)];
            _spectators.Add(spectatorPrefabInstance);
        }
    }
    
    Seat GetRandomEmptySeat()
    {
        // Removing the seat keeps two spectators off the same seat. Seat is a class without
        // Equals, so Remove matches this exact instance.
        Seat seat = _emptySeats[Random.Range(0, _emptySeats.Count)];
        _emptySeats.Remove(seat);
        return seat;
    }


    void GenerateEmptySeats()
    {
        _emptySeats = new List<Seat>();

        // These are the long-side stands at plus and minus z, with 17 blocks centred on i *
        // unitSpacing. In each block, j shifts a seat sideways and k moves it up by heightSpacing
        // and back by backSpacing. For example, i = 2, j = -1 gives x = 19.94 - 2.5 = 17.44, plus
        // jitter. The centre block (i = 0) leaves out the lowest tier.
        for (int i = -8; i <= 8; i++)
        {
            for (int j = -1; j <= 1; j++)
            {
                for (int k = -1; k <= 1; k++)
                {
                    if (i != 0) 
                        _emptySeats.Add(new Seat(new Vector3(i * unitSpacing + j * sideSpacing + GetRandomSpacing(), y1 + k * heightSpacing, z1 + k * backSpacing + GetRandomSpacing()), Quaternion.Euler(0, 0, 0)));
                    _emptySeats.Add(new Seat(new Vector3(i * unitSpacing + j * sideSpacing + GetRandomSpacing(), y2 + k * heightSpacing, z2 + k * backSpacing + GetRandomSpacing()), Quaternion.Euler(0, 0, 0)));
                    _emptySeats.Add(new Seat(new Vector3(i * unitSpacing + j * sideSpacing + GetRandomSpacing(), y3 + k * heightSpacing, z3 + k * backSpacing + GetRandomSpacing()), Quaternion.Euler(0, 0, 0)));

                    if (i != 0)
                        _emptySeats.Add(new Seat(new Vector3(i * unitSpacing + j * sideSpacing + GetRandomSpacing(), y1 + k * heightSpacing, -(z1 + k * backSpacing) + GetRandomSpacing()), Quaternion.Euler(0, 180, 0)));
                    _emptySeats.Add(new Seat(new Vector3(i * unitSpacing + j * sideSpacing + GetRandomSpacing(), y2 + k * heightSpacing, -(z2 + k * backSpacing) + GetRandomSpacing()), Quaternion.Euler(0, 180, 0)));
                    _emptySeats.Add(new Seat(new Vector3(i * unitSpacing + j * sideSpacing + GetRandomSpacing(), y3 + k * heightSpacing, -(z3 + k * backSpacing) + GetRandomSpacing()), Quaternion.Euler(0, 180, 0)));
                }
            }
        }

        // These are the short-side stands at plus and minus x. (i - 5.5) * unitSpacing centres the
        // 12 blocks on z = 0, running from -54.835 to 54.835. Here the jitter goes on height and z
        // rather than on x.
        for (int i = 0; i < 12; i++)
        {
            for (int j = -1; j <= 1; j++)
            {
                for (int k = -1; k <= 1; k++)
                {
                    _emptySeats.Add(new Seat(new Vector3(x1 + k * backSpacing, y1 + k * heightSpacing + GetRandomSpacing(), (i - 5.5f) * unitSpacing + j * sideSpacing + GetRandomSpacing()), Quaternion.Euler(0, 90, 0)));
                    _emptySeats.Add(new Seat(new Vector3(x2 + k * backSpacing, y2 + k * heightSpacing + GetRandomSpacing(), (i - 5.5f) * unitSpacing + j * sideSpacing + GetRandomSpacing()), Quaternion.Euler(0, 90, 0)));
                    _emptySeats.Add(new Seat(new Vector3(x3 + k * backSpacing, y3 + k * heightSpacing + GetRandomSpacing(), (i - 5.5f) * unitSpacing + j * sideSpacing + GetRandomSpacing()), Quaternion.Euler(0, 90, 0)));
                    _emptySeats.Add(new Seat(new Vector3(-(x1 + k * backSpacing), y1 + k * heightSpacing + GetRandomSpacing(), (i - 5.5f) * unitSpacing + j * sideSpacing + GetRandomSpacing()), Quaternion.Euler(0, -90, 0)));
                    _emptySeats.Add(new Seat(new Vector3(-(x2 + k * backSpacing), y2 + k * heightSpacing + GetRandomSpacing(), (i - 5.5f) * unitSpacing + j * sideSpacing + GetRandomSpacing()), Quaternion.Euler(0, -90, 0)));
                    _emptySeats.Add(new Seat(new Vector3(-(x3 + k * backSpacing), y3 + k * heightSpacing + GetRandomSpacing(), (i - 5.5f) * unitSpacing + j * sideSpacing + GetRandomSpacing()), Quaternion.Euler(0, -90, 0)));
                }
            }
        }
    }

    float GetRandomSpacing()
    {
        float spacing = 0;
        // The int range gives 0 to 3, so about half of the calls add a jitter between -0.3 and
        // 0.3, and the rest add none.
        if (Random.Range(0, 4) > 1)
            spacing = Random.Range(-0.3f, 0.3f);
        return spacing;
    }

    void OnDrawGizmos()
    {
    }

    void DrawX(Vector3 position)
    {
        Debug.DrawLine(position + Vector3.left + Vector3.forward, position + Vector3.right + Vector3.back, Color.red);
        Debug.DrawLine(position + Vector3.left + Vector3.back, position + Vector3.right + Vector3.forward, Color.red);
    }

    private class Seat
    {
        public Vector3 position;
        public Quaternion rotation;

        public Seat(Vector3 position, Quaternion rotation)
        {
            this.position = position;
            this.rotation = rotation;
        }
    }
}
