/*
 * Handles the sign-up form. Register checks the email, username and password in that order and
 * shows the first failure in one shared text. It then starts Reg, which posts the registration,
 * stores the token, fetches the user's ID and pseudo, and links the game to the account. A
 * successful link opens the account scene. Failures after the token is stored go to the error
 * scene, while a refused registration shows a message and lets the form submit again.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text.RegularExpressions;
using BetterPlayerPrefs;
using DranoNex;
using RalviFen;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class RegisterPage : MonoBehaviour
{
    public InputField email;
    public InputField username;
    public InputField password;
    public GameObject falsePasswordText;

    private bool _registering;

    public void Register()
    {
        // One registration at a time; a refused one lets the next start.
        if (_registering) return;
        if (!IsValidEmail(email.text))
        {
            falsePasswordText.GetComponent<Text>().text = Translator.Current.Translate("Invalid Email");
            falsePasswordText.SetActive(true);
            return;
        }

        if (string.IsNullOrEmpty(username.text))
        {
            falsePasswordText.GetComponent<Text>().text = Translator.Current.Translate("Invalid username");
            falsePasswordText.SetActive(true);
            return;
        }
        
        // The password needs at least six characters: "abc12" is rejected and "abc123" passes.
        if (string.IsNullOrEmpty(password.text) || password.text.Length < 6)
        {
            falsePasswordText.GetComponent<Text>().text = Translator.Current.Translate("Password must contain six characters");
            falsePasswordText.SetActive(true);
            return;
        }
        // The flag is set before the coroutine starts, so a Return press during the requests is
        // ignored. Only the refused branch clears it, because every other branch leaves the scene.
        _registering = true;
        StartCoroutine(Reg());
    }

    IEnumerator Reg()
    {
        
        var register = new Register();
        yield return StartCoroutine(register.Post(ApiMode.Release, username.text, email.text, password.text));
        // Registration counts as accepted only when Result is true and a token came back. A null
        // Result or a missing token takes the refused branch.
        if (register.Result.HasValue && register.Result.Value && register.Token != null)
        {
            Prefs.Set("AccountToken", register.Token, true);
            var userData = new UserData();
            yield return StartCoroutine(userData.Get(ApiMode.Release, username.text));
            if (userData.Result != null)
            {
                var res = userData.Result;
                Prefs.Set("UserID", res.ID);
                Prefs.Set("Pseudo", res.Pseudo);
                var connectGame = new ConnectGame();
                yield return StartCoroutine(connectGame.Post(ApiMode.Release, "Solrarix"));
                if (connectGame.Result.HasValue && connectGame.Result.Value)
                    SceneManager.LoadScene("TalmeroAccount");
                else
                {
                    // Rolls back the ID and pseudo stored above. The menu treats a UserID of 0 as
                    // signed out.
                    Prefs.Set("UserID", 0);
                    Prefs.Set("Pseudo", (string) null);
                    Debug.LogError("Can't connect Solrarix, Unhandled exception");
                    ErrorText.SetNextErrorText("Can't connect Solrarix to the account because of a network error, please retry later");
                    SceneManager.LoadScene("Error");
                }
                
            }
            else
            {
                Debug.LogError("Can't get user data, Unhandled exception");
                ErrorText.SetNextErrorText("Can't the account data because of a network error, please retry later");
                SceneManager.LoadScene("Error");
            }
        }
        else
        {
            _registering = false;
            falsePasswordText.GetComponent<Text>().text = Translator.Current.Translate("Username already exists");
            falsePasswordText.SetActive(true);
        }
    }

    private void Update()
    {
        // Return runs the same checks as the button, behind the same flag.
        if (Input.GetKeyDown(KeyCode.Return))
        {
            Register();
        }
    }

    static bool IsValidEmail(string email)
    {
        if (string.IsNullOrWhiteSpace(email))
            return false;
 
        try
        {
            // Normalize the domain
            email = Regex.Replace(email, @"(@)(.+)$", DomainMapper,
                RegexOptions.None, TimeSpan.FromMilliseconds(200));
 
            // Examines the domain part of the email and normalizes it.
            static string DomainMapper(Match match)
            {
                // Use IdnMapping class to convert Unicode domain names.
                var idn = new IdnMapping();
 
                // Pull out and process domain name (throws ArgumentException on invalid)
                var domainName = idn.GetAscii(match.Groups[2].Value);
 
                return match.Groups[1].Value + domainName;
            }
        }
        catch (RegexMatchTimeoutException e)
        {
            Debug.LogError(e);
            return false;
        }
        catch (ArgumentException e)
        {
            Debug.LogError(e);
            return false;
        }
 
        try
        {
            return Regex.IsMatch(email,
                @"^[^@\s]+@[^@\s]+\.[^@\s]+$",
                RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250));
        }
        catch (RegexMatchTimeoutException)
        {
            return false;
        }
    }
}
