/*
 * Shows a message naming the saved file, then hides it again two seconds later through a
 * coroutine; the prompt starts out hidden.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class DrawingSavedPrompt : MonoBehaviour
{
    public TextMeshProUGUI prompt_text;
    public GameObject Prompt;

    private void Start()
    {
        Prompt.SetActive(false);
    }

    public void InitPrompt(string filename)
    {
        Prompt.SetActive(true);
        prompt_text.text = $"'{filename}' Saved Successfully";
        StartCoroutine(DisablePrompt());
    }
    public IEnumerator DisablePrompt()
    {
        yield return new WaitForSeconds(2.0f);
        Prompt.SetActive(false);
    }
}
