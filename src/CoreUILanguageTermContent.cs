/*
 * Fills a container with UI built from one language term. It looks up the term by termID,
 * optionally narrows its paragraphs by ID or by index, and instantiates a text, headline,
 * list-element or picture prefab for each paragraph. Each created text setter is bound to the term
 * name and to the paragraph's own index, then kept in a list. Every reload destroys the previous
 * children first. Start initialises, registers with CoreLanguageTermUser and loads; OnDestroy
 * unregisters.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class CoreUILanguageTermContent : CoreUIInfoboxContent, ICoreLanguageTermUser
{
    public RectTransform contentContainer;

    public string termID;

    private CoreLanguageTerm _languageTerm;
    /// <summary>
    /// The setter keeps only value.name; ReloadTerm looks the term up again by that name, and the
    /// result becomes the stored term.
    /// </summary>
    public CoreLanguageTerm languageTerm {
        get {
            return _languageTerm;
        }
        set {
            termID = value.name;
            ReloadTerm();
        }
    }

    /// <summary>
    /// When non-empty, these take precedence over paragraphIndices.
    /// </summary>
    public string[] paragraphIDs = new string[0];

    public int[] paragraphIndices = new int[0];

    private List<CoreUITextSetter> setter = new List<CoreUITextSetter>();

    public void Start() {
        Init();
        CoreLanguageTermUser.AddLanguageTermUser(this);
        ReloadTerm();
    }

    public void OnDestroy() {
        CoreLanguageTermUser.RemoveLanguageTermUser(this);
    }

    public void ReloadTerm() {
        // Activated before the play-mode check, so the object also becomes active outside play
        // mode.
        gameObject.SetActive(true);
        if (!Application.isPlaying)
        {
            return;
        }

        Transform[] childs = TransformSupplier.GetChilds(contentContainer);
        for (int i=0; i<childs.Length; i++)
        {
            // Immediate destruction removes the old children before new ones are added in the same
            // call.
            DestroyImmediate(childs[i].gameObject, false);
        }

        setter.Clear();

        _languageTerm = CoreLanguage.GetLanguageTerm(termID);

        CoreLanguageParagraph[] paragraphs = _languageTerm.sceneRelatedContent.paragraphs;
        List<CoreLanguageParagraph> selectedParagraphs;
        if (paragraphIDs != null && paragraphIDs.Length > 0)
        {
            selectedParagraphs = new List<CoreLanguageParagraph>();
            for(int i=0; i<paragraphIDs.Length; i++)
            {
                CoreLanguageParagraph paragraph = _languageTerm.sceneRelatedContent.GetParagraphByID(paragraphIDs[i]);
                // IDs not found in the term are skipped.
                if(paragraph != CoreLanguageParagraph.emptyParagraph)
                {
                    selectedParagraphs.Add(paragraph);
                }
            }
            paragraphs = selectedParagraphs.ToArray();
        }
        else if (paragraphIndices != null && paragraphIndices.Length > 0)
        {
            selectedParagraphs = new List<CoreLanguageParagraph>();
            for (int i = 0; i < paragraphIndices.Length; i++)
            {
                int paragraphIndex = paragraphIndices[i];
                // Out-of-range indices are skipped. Example: with four paragraphs and indices {2,
                // 7, -1, 0}, the result is paragraphs 2 and 0, in that order.
                if(paragraphIndex >= 0 && paragraphIndex < paragraphs.Length)
                {
                    selectedParagraphs.Add(paragraphs[paragraphIndex]);
                }
            }
            paragraphs = selectedParagraphs.ToArray();
        }

        if (paragraphs != null)
        {
            for (int i = 0; i < paragraphs.Length; i++) {
                CoreLanguageParagraph paragraph = paragraphs[i];
                CoreUITextSetter paragraphSetter = null;
                // Paragraph types without a case here create nothing.
                switch (paragraph.type) {
                    case CoreLanguageParagraphType.TEXT:
                        paragraphSetter = CoreUISupplier.InstantiateObject<CoreUITextSetter>(CoreUILayout.coreUITermText, contentContainer, false);
                        break;
                    case CoreLanguageParagraphType.HEADLINE:
                        paragraphSetter = CoreUISupplier.InstantiateObject<CoreUITextSetter>(CoreUILayout.coreUITermHeadline, contentContainer, false);
                        break;
                    case CoreLanguageParagraphType.LIST_ELEMENT:
                        GameObject listelementGO = CoreUISupplier.InstantiateObject(CoreUILayout.coreUITermListElement, contentContainer, false);
                        CoreUITextSetter[] setters = listelementGO.GetComponentsInChildren<CoreUITextSetter>();
                        for (int j = 0; j < setters.Length; j++)
                        {
                            // The first child setter marked useLanguageTerm receives the text; any
                            // other setters in the prefab are left as they are.
                            if (setters[j].useLanguageTerm)
                            {
                                paragraphSetter = setters[j];
                                break;
                            }
                        }
                        break;
                    case CoreLanguageParagraphType.PICTURE:
                        listelementGO = CoreUISupplier.InstantiateObject(CoreUILayout.coreUITermPicture, contentContainer, false);
                        paragraphSetter = listelementGO.GetComponentInChildren<CoreUITextSetter>();
                        RawImage image = listelementGO.GetComponentInChildren<RawImage>();
                        if (image != null) {
                            image.texture = ResourceSupplier.LoadTexture2D(paragraph.path);
                        }
                        if(image.texture == null) {
                            // Falls back to the texture named image_not_found when the path loads
                            // nothing.
                            image.texture = ResourceSupplier.LoadTexture2D("image_not_found");
                        }
                        break;
                }

                if (paragraphSetter != null) {
                    if (string.IsNullOrEmpty(paragraph.text))
                    {
                        // A paragraph with no text removes only the setter's own object; for list
                        // and picture prefabs the rest of the instance stays.
                        Destroy(paragraphSetter.gameObject);
                    }
                    else
                    {
                        // Uses paragraph.index rather than the loop position, so a narrowed
                        // selection still points to the right text in the term.
                        paragraphSetter.SetTermText(_languageTerm.name, paragraph.index);
                        setter.Add(paragraphSetter);
                    }
                }
            }
        }
    }
}
