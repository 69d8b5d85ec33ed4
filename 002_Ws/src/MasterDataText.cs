/*
 * Unity component that, on Start, fetches the Text on its GameObject and, through a one-frame
 * coroutine, writes a fixed notice that the component cannot be used.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MasterDataText : MonoBehaviour
{
    [SerializeField] private string tableName;
    [SerializeField] private string columnName;
    [SerializeField] private int id;

    private Text text;

    private void Start()
    {
        text = GetComponent<Text>();
        StartCoroutine(Load());
    }

    IEnumerator Load()
    {
        text.text = "このコンポーネントは使用できません";
        yield return null;
    }
}
