/*
 * Shows a form for mailing the current main-content term. After a short delay it captures a
 * screenshot as a preview, then reveals itself and fills in the subject and a copy of the term's
 * paragraphs. The from and to fields filter typed characters per email part and are fully
 * validated on submit and again on send; error rows are shown or hidden per field, and the send
 * button is enabled only when both fields pass. Sending runs a coroutine that first uploads the
 * screenshot as a JPEG, then posts the mail fields together with the uploaded image name.
 * Meanwhile a sending panel animates dots, then shows success or the error, and OK either closes
 * or returns to the form.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CoreUIMailInfoboxContent : CoreUIInfoboxContent
{
    public InputField fromInputField;
    public InputField toInputField;
    public InputField subjectInputField;
    public InputField commentInputField;

    public CoreUITextSetter fromErrorTextSetter;
    public CoreUITextSetter fromErrorContentTextSetter;
    public CoreUITextSetter toErrorTextSetter;
    public CoreUITextSetter toErrorContentTextSetter;
    /// <summary>
    /// Created in Start; the submit handlers ignore input until initialized is set, so they never
    /// touch it earlier.
    /// </summary>
    CoreUITextButton sendButton;
    /// <summary>
    /// Both flags start true, so the send button is not disabled before the user has submitted
    /// either field.
    /// </summary>
    bool initialized, fromValid = true, toValid = true;
    /// <summary>
    /// Unscaled seconds: first the delay before the screenshot, then the extra delay before the
    /// infobox is shown and filled.
    /// </summary>
    float secondsToWait = .1f, secondsToShow = .1f;

    public RawImage preview;    
    public RectTransform termContentContainer;
    Texture2D tex;

    public CoreUIObject sendingPanel;
    CoreLanguageTerm languageTerm;
    string sendingString;
    bool sending;
    public CoreUITextSetter sendingText;
    public CoreUITextSetter sendingDetails;
    public CoreUITextButton okButton;
    public RectTransform singleLineHeightReference;

    string salt = "SALT_PLACEHOLDER";
    int pepper = 0; 

    public IEnumerator MakeScreenshot()
    {
        // ReadPixels has to run after rendering finishes, hence the wait for the end of the frame;
        // the whole screen is copied into an RGB texture without mipmaps.
        yield return new UnityEngine.WaitForEndOfFrame();
        tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        tex.ReadPixels(new UnityEngine.Rect(0, 0, Screen.width, Screen.height), 0, 0);
        tex.Apply();
        preview.texture = tex;
    }

    public void Start() {
        Init();
        infobox.gameObject.name = "MailInfobox";
        infobox.SetOptions(false, false, false, true, false, false, true, true);
        infobox.SetRelativePosition(0, 0, 1, 1);
        infobox.titleTextSetter.SetTermText("core_send_mail");
        infobox.AddTermTextButton("core_system", "cancel", infobox.Close, false, true);
        sendButton = infobox.AddTermTextButton("core_system", "send", SendButtonClick, false, true);

        fromInputField.onValidateInput += ValidateEmailInput;
        toInputField.onValidateInput += ValidateEmailInput;

        // Error rows are toggled through the setters' parent objects, and all of them start
        // hidden.
        fromErrorTextSetter.transform.parent.gameObject.SetActive(false);
        fromErrorContentTextSetter.transform.parent.gameObject.SetActive(false);
        toErrorTextSetter.transform.parent.gameObject.SetActive(false);
        toErrorContentTextSetter.transform.parent.gameObject.SetActive(false);

        languageTerm = CoreLanguage.GetLanguageTerm("core_send_mail");
        sendingString = languageTerm.GetParagraphText("sending");

        fromInputField.caretBlinkRate = CoreUILayout.cursorBlinkRate;
        toInputField.caretBlinkRate = CoreUILayout.cursorBlinkRate;
        subjectInputField.caretBlinkRate = CoreUILayout.cursorBlinkRate;
        commentInputField.caretBlinkRate = CoreUILayout.cursorBlinkRate;

        initialized = true;
        // Kept hidden until Update has counted down both delays; the screenshot is started before
        // the infobox is shown again.
        infobox.hidden = true;
    }

    public void Update()
    {
        // Every frame, each input field's preferred height follows the reference rect.
        float height = singleLineHeightReference.rect.height;
        fromInputField.GetComponent<LayoutElement>().preferredHeight = height;
        toInputField.GetComponent<LayoutElement>().preferredHeight = height;
        subjectInputField.GetComponent<LayoutElement>().preferredHeight = height;
        commentInputField.GetComponent<LayoutElement>().preferredHeight = height;

        if (sending)
        {
            // Maps time to a dot count that cycles every half second. Example: at 1.3 s, 1.3 % 0.5
            // = 0.3, times 8 is 2.4, rounded to 2, giving two dots on each side. The rounded value
            // can also be 4, which matches no case and leaves the text as it was.
            int index = Mathf.RoundToInt(Time.unscaledTime % .5f * 8);
            switch (index)
            {
                case 0: sendingText.SetNormalText(sendingString); break;
                case 1: sendingText.SetNormalText("." + sendingString + "."); break;
                case 2: sendingText.SetNormalText(".." + sendingString + ".."); break;
                case 3: sendingText.SetNormalText("..." + sendingString + "..."); break;
            }
        }

        if(tex != null)
        {
            LayoutElement layout = preview.GetComponent<LayoutElement>();
            // Keeps the screenshot's aspect ratio at the preview's width. Example: a 1920x1080
            // capture in a 400-wide preview gets height 225.
            layout.preferredHeight = preview.rectTransform.rect.width / tex.width * tex.height;
        }

        if(secondsToWait > 0)
        {
            // Clamping at zero lets the equality check fire exactly once, when the delay runs out.
            secondsToWait = Mathf.Max(0, secondsToWait - Time.unscaledDeltaTime);
            if(secondsToWait == 0)
            {
                StartCoroutine(MakeScreenshot());
            }
        }
        else if (secondsToShow > 0)
        {
            // Runs only once the screenshot delay has reached zero.
            secondsToShow = Mathf.Max(0, secondsToShow - Time.unscaledDeltaTime);
            if (secondsToShow == 0)
            {
                infobox.hidden = false;
                subjectInputField.lineType = InputField.LineType.MultiLineNewline;
                subjectInputField.text = CoreUIMainInfoboxContent.languageTerm.title;
                subjectInputField.lineType = InputField.LineType.SingleLine;
                // Copies the main term: headlines use the headline prefab, and every other
                // paragraph type uses the text prefab.
                CoreLanguageParagraph[] paragraphs = CoreUIMainInfoboxContent.languageTerm.sceneRelatedContent.paragraphs;
                if (paragraphs != null)
                {
                    for (int i = 0; i < paragraphs.Length; i++)
                    {
                        CoreLanguageParagraph paragraph = paragraphs[i];
                        switch (paragraph.type)
                        {
                            case CoreLanguageParagraphType.HEADLINE:
                                CoreUITextSetter textSetter = CoreUISupplier.InstantiateObject<CoreUITextSetter>(CoreUILayout.coreUITermHeadline, termContentContainer, true);
                                textSetter.SetTermText(CoreUIMainInfoboxContent.languageTerm.name, paragraph.index);
                                break;
                            default:
                                textSetter = CoreUISupplier.InstantiateObject<CoreUITextSetter>(CoreUILayout.coreUITermText, termContentContainer, true);
                                textSetter.SetTermText(CoreUIMainInfoboxContent.languageTerm.name, paragraph.index);
                                break;
                        }
                    }
                }
            }
        }
    }

    public void FromInputFieldSubmit(string value)
    {
        if (!initialized) {
            return;
        }

        // The send button depends on both flags, so a valid from field alone does not enable it.
        fromValid = HandleValidationResult(fromErrorTextSetter, fromErrorContentTextSetter, value);
        sendButton.interactable = fromValid && toValid;
    }

    public void ToInputFieldSubmit(string value)
    {
        if(!initialized) {
            return;
        }

        toValid = HandleValidationResult(toErrorTextSetter, toErrorContentTextSetter, value);
        sendButton.interactable = fromValid && toValid;
    }

    void SendButtonClick()
    {
        // Both fields are validated again here, since either may never have been submitted.
        fromValid = HandleValidationResult(fromErrorTextSetter, fromErrorContentTextSetter, fromInputField.text);
        toValid = HandleValidationResult(toErrorTextSetter, toErrorContentTextSetter, toInputField.text);
        if (fromValid && toValid)
        {
            // Stays disabled while sending; OKButtonClick re-enables it only after a failure.
            sendButton.interactable = false;
            sendingPanel.hidden = false;
            okButton.gameObject.SetActive(false);
            sendingText.textField.color = Color.white;
            sending = true;
            StartCoroutine(SendMailWithPic());
        }
    }

    bool sendingAccomplished;
    public void OKButtonClick()
    {
        // After success, OK closes the whole infobox; after a failure it hides the panel and lets
        // the user send again.
        if (sendingAccomplished)
        {
            infobox.Close();
        }
        else
        {
            sendingPanel.hidden = true;
            sendButton.interactable = true;
        }
    }

    char ValidateEmailInput(string text, int charIndex, char addedChar)
    {
        int indexOfAtSymbol = text.IndexOf("@");
        // The added character belongs to the local part when there is no @ yet, or when it is
        // inserted at or before the @. Example: in "ab@cd", index 2 counts as local and index 4 as
        // domain.
        bool local = indexOfAtSymbol == -1 || indexOfAtSymbol > -1 && charIndex <= indexOfAtSymbol;
        if (!StringSupplier.IsValidEmailCharacter(addedChar, local))
        {
            // Returning '\0' makes the input field drop the character.
            return '\0';
        }
        return addedChar;
    }

    static bool HandleValidationResult(CoreUITextSetter errorTextSetter, CoreUITextSetter errorContentTextSetter, string inputString)
    {
        StringSupplier.EmailValidationResult result;
        char invalidCharacter;

        // On success both error rows are hidden; on failure they turn red and are shown, and the
        // content row describes the result.
        if (StringSupplier.ValidateEmailAddress(inputString, out result, out invalidCharacter))
        {
            errorTextSetter.transform.parent.gameObject.SetActive(false);
            errorContentTextSetter.transform.parent.gameObject.SetActive(false);
            return true;
        }
        else
        {
            errorTextSetter.textField.color = Color.red;
            errorContentTextSetter.textField.color = Color.red;
            errorTextSetter.transform.parent.gameObject.SetActive(true);
            errorContentTextSetter.transform.parent.gameObject.SetActive(true);
            string content = string.Empty;
            switch (result)
            {
                case StringSupplier.EmailValidationResult.EMPTY:
                    content = "Please enter a valid email address";
                    break;
                case StringSupplier.EmailValidationResult.NO_DOT_IN_DOMAIN_PART:
                    content = "No '.' found in domain";
                    break;
                case StringSupplier.EmailValidationResult.DOT_AT_DOMAIN_PART_END:
                    content = "'.' found at the end";
                    break;
                case StringSupplier.EmailValidationResult.DOT_AT_DOMAIN_PART_START:
                    content = "'.' found directly after '@'";
                    break;
                case StringSupplier.EmailValidationResult.DOT_AT_LOCAL_PART_END:
                    content = "'.' found directly before '@'";
                    break;
                case StringSupplier.EmailValidationResult.DOT_AT_LOCAL_PART_START:
                    content = "'.' found at the start";
                    break;
                case StringSupplier.EmailValidationResult.INVALID_CHARACTER_IN_DOMAIN_PART:
                    content = "Invalid character '" + invalidCharacter + "' found after '@'";
                    break;
                case StringSupplier.EmailValidationResult.INVALID_CHARACTER_IN_LOCAL_PART:
                    content = "Invalid character '" + invalidCharacter + "' found before '@'";
                    break;
                case StringSupplier.EmailValidationResult.MULTIPLE_AT_SYMBOLS:
                    content = "More than one '@' found";
                    break;
                case StringSupplier.EmailValidationResult.MULTIPLE_POINTS_CONSECUTIVELY:
                    content = "'..' found";
                    break;
                case StringSupplier.EmailValidationResult.NO_AT_SYMBOL:
                    content = "No '@' found";
                    break;
                case StringSupplier.EmailValidationResult.NO_DOMAIN_PART:
                    content = "No domain found after '@'";
                    break;
                case StringSupplier.EmailValidationResult.NO_LOCAL_PART:
                    content = "No name found before '@'";
                    break;
                default:
                    // Results without a message of their own show the enum name.
                    content = string.Empty + result;
                    break;
            }
            errorContentTextSetter.SetNormalText(content);
            return false;
        }
    }

    void SendingFailed()
    {
        sendingText.textField.color = Color.red;
        sendingText.SetTermText("core_system", "error");
        sending = false;
        okButton.gameObject.SetActive(true);
    }

    void SendingAccomplished()
    {
        sendingAccomplished = true;
        sendingText.textField.color = Color.green;
        sendingText.SetTermText("core_system", "success");
        // The details row is hidden on success and kept on failure, so error text stays visible.
        sendingDetails.gameObject.SetActive(false);
        sending = false;
        okButton.gameObject.SetActive(true);
    }
    public IEnumerator SendMailWithPic()
    {
        sendingDetails.SetNormalText("uploading image");

        // Encoded at JPEG quality 65.
        byte[] bytes = tex.EncodeToJPG(65);
        CoreLanguageTerm term = CoreUIMainInfoboxContent.languageTerm;

        WWWForm form = new WWWForm();
        form.AddField("salt", salt);
        form.AddField("pepper", pepper);
        // Random name from 1 to 9998; the mail form later sends the same name in its img field.
        string imageName = Random.Range(1, 9999) + ".jpg";
        form.AddField("action", "Upload Image");
        form.AddBinaryData("fileUpload", bytes, imageName, "image/jpeg");
        Debug.Log("creating pic");

        WWW request = new WWW("http://mailer.example/bodyxqmailer/img.php", form);
        yield return request;

        bool failed = false;
        // A yield cannot appear inside a try that has a catch, so the outcome is kept in failed
        // and the coroutine ends after the try.
        try
        {
            if (request.error != null)
            {
                sendingDetails.SetNormalText(request.error.ToString());
                SendingFailed();
                failed = true;
            }
        }
        catch(System.Exception e)
        {
            sendingDetails.SetNormalText(e.ToString());
            SendingFailed();
            failed = true;
        }
        if (failed)
        {
            yield break;
        }

        Debug.Log("pic created");
        sendingDetails.SetNormalText("sending mail");
        WWWForm mailForm = new WWWForm();
        string mailUrl = "http://mailer.example/bodyxqmailer/mail.php";
        mailForm.AddField("salt", salt);
        mailForm.AddField("pepper", pepper);
        // Uses the term read at the start of this coroutine.
        mailForm.AddField("titel", term.title);
        mailForm.AddField("add", commentInputField.text);

        string content = string.Empty;
        if(term.sceneRelatedContent.paragraphs != null)
        {
            // Each paragraph starts on a new line with a prefix chosen by type. Example: a
            // headline "A" followed by a list element "b" gives "\nA\n- b". Types without a case
            // add nothing.
            for (int i = 0; i < term.sceneRelatedContent.paragraphs.Length; i++)
            {
                CoreLanguageParagraphType type = term.GetParagraphType(i);
                switch (type)
                {
                    case CoreLanguageParagraphType.TEXT:
                    case CoreLanguageParagraphType.HEADLINE:
                        content += "\n" + term.GetParagraphText(i);
                        break;
                    case CoreLanguageParagraphType.LIST_ELEMENT:
                        content += "\n- " + term.GetParagraphText(i);
                        break;
                    case CoreLanguageParagraphType.PICTURE:
                        content += "\n- (pic) " + term.GetParagraphText(i);
                        break;
                    case CoreLanguageParagraphType.WEB_LINK:
                        content += "\n   " + term.GetParagraphUrl(i) + " (" + term.GetParagraphText(i) + ")";
                        break;
                }
            }
        }

        mailForm.AddField("text", content);
        mailForm.AddField("img", imageName);
        mailForm.AddField("adr", toInputField.text);
        mailForm.AddField("from", fromInputField.text);
        mailForm.AddField("subject", subjectInputField.text);
        // These two texts come from this infobox's own core_send_mail term, not from the mailed
        // term.
        mailForm.AddField("fromInfo", languageTerm.GetParagraphText("sent_from_info"));
        mailForm.AddField("mlink", languageTerm.GetParagraphText("bxq_available_here"));

        request = new WWW(mailUrl, mailForm);
        yield return request;
        // Only the error field is checked; on success the response text is logged.
        if (request.error != null)
        {
            sendingDetails.SetNormalText(request.error);
            SendingFailed();
            yield break;
        }
        SendingAccomplished();

        Debug.Log(request.text);
    }
}
