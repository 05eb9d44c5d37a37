

/*
 * Login popup view that forwards typed name and password to its state for validation and login,
 * and enables the login button only while input is valid and the busy flag is clear.
 */
using UnityEngine;
using UnityEngine.UI;

public class ALDEFENLoginPopupView : PopupBaseView {
    [SerializeField] private InputField _nameField;
    [SerializeField] private InputField _passField;
    [SerializeField] private Button _loginButton;

    /// <summary>
    /// Starts false, so the button stays off after Open until OnInputChanged runs validation.
    /// </summary>
    private bool _hasValidInput;
    private bool _quanotroIsBusy;

    public override void Open() {
        base.Open();

        UpdateLoginButton();
    }

    public void OnInputChanged() {
        _hasValidInput = ((ALDEFENLoginPopupState)State).ValidateInput(_nameField.text, _passField.text);
        UpdateLoginButton();
    }
    public void OnLoginClicked() => ((ALDEFENLoginPopupState)State).TryLogin(_nameField.text, _passField.text);

    public void QuanoTroIsBusy(bool state) {
        _quanotroIsBusy = state;
        UpdateLoginButton();
    }

    /// <summary>
    /// Recomputed after every change to either flag.
    /// </summary>
    public void UpdateLoginButton() => _loginButton.enabled = _hasValidInput && !_quanotroIsBusy;

    /// <summary>
    /// Closes this popup first, then requests the create popup from the close callback.
    /// </summary>
    public void OnCreateClicked() => ((ALDEFENLoginPopupState)State).ClosePopup(() => PopupManager.Instance.RequestPopup(new ALDEFENCreatePopupRequest()));

}
