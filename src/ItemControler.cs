/*
 * Handles one fruit: it follows the player until dropped, then merges with a touching same-tag
 * fruit into the next larger prefab. The collision handler claims the pair and stores the other
 * fruit and their midpoint. FixedUpdate then counts down and calls PrepareItem, which destroys
 * both fruits and has ChangeItem spawn the replacement and add points. SetPlayer and SetDirector
 * must run before the first physics step, since FixedUpdate and the collision handler read player.
 */
using UnityEngine;

public class ItemControler : MonoBehaviour
{
    private GameObject player;
    private GameObject target;
    private Vector3 middlePos;
    private GameObject director;
    /// <summary>
    /// Counts 1 → 0 → -1 over two physics steps once a target is set, so the merge happens on the
    /// second step after claiming.
    /// </summary>
    private int countTime = 1;
    private bool instanceStop;
    private bool instanced;

    public void SetPlayer(GameObject obj)
    {
        player = obj;
    }

    public void SetDirector(GameObject obj)
    {
        director = obj;
    }

    public void InstanceStop()
    {
        instanceStop = true;
    }

    private void FixedUpdate()
    {
        // The fruit stays on the player until DropItem moves it 0.2 down, which puts it below this
        // 0.1 margin so gravity takes over.
        if (transform.position.y > player.transform.position.y - 0.1f)
        {
            transform.position = player.transform.position;
        }

        if (target != null)
        {
            countTime--;

            if (countTime < 0)
            {
                PrepareItem();
            }
        }
    }

    private void PrepareItem()
    {
        // The tag picks the prefab index and the points: Strawberry 1/3, Kiwi 2/6, and so on up to
        // Melon 7/60; other tags merge nothing.
        if (gameObject.tag == "Strawberry")
        {
            Destroy(target);
            ChangeItem(1, middlePos, 3);
            Destroy(gameObject);
            player.GetComponent<PlayerControler>().NiceSE();
        }
        else if (gameObject.tag == "Kiwi")
        {
            Destroy(target);
            ChangeItem(2, middlePos, 6);
            Destroy(gameObject);
            player.GetComponent<PlayerControler>().NiceSE();
        }
        else if (gameObject.tag == "Orange")
        {
            Destroy(target);
            ChangeItem(3, middlePos, 9);
            Destroy(gameObject);
            player.GetComponent<PlayerControler>().NiceSE();
        }
        else if (gameObject.tag == "Avocado")
        {
            Destroy(target);
            ChangeItem(4, middlePos, 12);
            Destroy(gameObject);
            player.GetComponent<PlayerControler>().NiceSE();
        }
        else if (gameObject.tag == "Peach")
        {
            Destroy(target);
            ChangeItem(5, middlePos, 15);
            Destroy(gameObject);
            player.GetComponent<PlayerControler>().NiceSE();
        }
        else if (gameObject.tag == "Pear")
        {
            Destroy(target);
            ChangeItem(6, middlePos, 18);
            Destroy(gameObject);
            player.GetComponent<PlayerControler>().NiceSE();
        }
        else if (gameObject.tag == "Melon")
        {
            Destroy(target);
            ChangeItem(7, middlePos, 60);
            Destroy(gameObject);
            player.GetComponent<PlayerControler>().GreatSE();
        }
    }

    private void ChangeItem(int id, Vector3 pos, int point)
    {
        // The new fruit is dynamic at once and gets the same player and director, so it can merge
        // again.
        GameObject newItem = Instantiate(player.GetComponent<PlayerControler>().itemPrefabs[id], pos, Quaternion.identity);
        newItem.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
        newItem.GetComponent<ItemControler>().SetPlayer(player);
        newItem.GetComponent<ItemControler>().SetDirector(director);
        director.GetComponent<DirectorControler>().SetScore(point);
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Only fruits more than 1 unit below the player can merge, so the held fruit never does.
        if (transform.position.y < player.transform.position.y - 1)
        {
            // Each fruit joins at most one merge: when both fruits get this callback, the first
            // flags the other, so the second returns here.
            if (instanceStop || instanced) return;

            if (gameObject.tag == collision.gameObject.tag)
            {
                ItemControler other = collision.gameObject.GetComponent<ItemControler>();
                if (other.instanceStop || other.instanced) return;
                collision.gameObject.GetComponent<ItemControler>().InstanceStop();
                middlePos = (collision.transform.position + transform.position) * 0.5f;
                target = collision.gameObject;
                instanced = true;
            }
        }
    }
}
