/*
 * Moves the player sideways with the arrow keys within ±maxWidth, holds a randomly chosen fruit at
 * its position, and on Space releases that fruit and spawns the next. Merging fruits call NiceSE
 * and GreatSE to play sounds.
 */
using UnityEngine;

public class PlayerControler : MonoBehaviour
{
    public GameObject[] itemPrefabs;
    public float moveSpeed = 0.2f;
    public float maxWidth = 2;
    public AudioClip niceClip;
    public AudioClip greatClip;
    private float playerPosX;
    private GameObject currentItem;
    private GameObject director;

    void Start()
    {
        playerPosX = transform.position.x;
        director = GameObject.Find("Director");
        SpawnItem();
    }

    // Update is called once per frame
    void Update()
    {
        DropItem();
    }

    private void FixedUpdate()
    {
        float direction = 0;

        // Left wins when both keys are held.
        if (Input.GetKey(KeyCode.LeftArrow))
        {
            direction = -1;
        }
        else if (Input.GetKey(KeyCode.RightArrow))
        {
            direction = 1;
        }

        direction *= moveSpeed;

        // Moves moveSpeed per physics step, e.g. 0.2 units, then clamps to ±maxWidth (±2 by
        // default).
        playerPosX += direction;

        if (playerPosX > maxWidth)
        {
            playerPosX = maxWidth;
        }
        else if (playerPosX < -maxWidth)
        {
            playerPosX = -maxWidth;
        }

        transform.position = new Vector3(playerPosX, transform.position.y, transform.position.z);
    }

    private void SpawnItem()
    {
        // Random.Range with ints excludes the maximum, so only prefabs 0 to 2 are handed out;
        // larger fruits come only from merges.
        int index = Random.Range(0, 3);

        currentItem = Instantiate(itemPrefabs[index], transform.position, Quaternion.identity);
        currentItem.GetComponent<ItemControler>().SetPlayer(gameObject);
        currentItem.GetComponent<ItemControler>().SetDirector(director);
    }

    private void DropItem()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            currentItem.transform.position += new Vector3(0, -0.2f, 0);
            currentItem.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
            SpawnItem();
        }
    }

    public void NiceSE()
    {
        GetComponent<AudioSource>().PlayOneShot(niceClip);
    }

    public void GreatSE()
    {
        GetComponent<AudioSource>().PlayOneShot(greatClip);
    }
}
