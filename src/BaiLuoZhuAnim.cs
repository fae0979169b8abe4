/*
 * Spawns the prefab high up the hierarchy at a fixed position. OpenBai shows it, and 2.5 seconds
 * later CloseBai plays Close and destroys both it and this object one second later.
 */
using UnityEngine;

public class BaiLuoZhuAnim : MonoBehaviour
{
    /// <summary>
    /// 白螺祖
    /// </summary>
    public GameObject baiLuozhu;

    private GameObject tampBai;
    private void Start()
    {
        tampBai = Instantiate(baiLuozhu,transform.parent.parent.parent.parent);
        tampBai.transform.position = new Vector2(7.8f, -16.0f);
    }

    void OpenBai()
    {
        tampBai.SetActive(true);
        Invoke("CloseBai", 2.5f);
    }

    void CloseBai()
    {
        Destroy(transform.gameObject, 1.0f);
        tampBai.GetComponent<Animator>().Play("Close");
        Destroy(tampBai, 1.0f);
    }
}
