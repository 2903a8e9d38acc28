using UnityEngine;
using UnityEngine.UI;
using UnityUi.Localization;

namespace DRARITEC.UserRating
{
    /// <summary>
    /// The "rate the game" prompt, the component of the prefab "UI/UserRating". TryToShow, called on
    /// the prefab, puts a copy of it on screen, once only: PlayerPrefs "ReviewShown" remembers that it
    /// was shown. Rate opens the game's page in the store; Later only closes the prompt.
    /// </summary>
    public class UserRatingMain : MonoBehaviour
    {
        private const string ReviewShownKey = "ReviewShown";
        private const string StoreUrl = "market://details?id=";

        [SerializeField]
        private Text _message;

        [SerializeField]
        private Button _rateButton;

        [SerializeField]
        private Button _laterButton;

        /// <summary>
        /// Shows the prompt unless it was shown before or the store can't be reached.
        /// </summary>
        public void TryToShow()
        {
            if (PlayerPrefs.GetInt(ReviewShownKey, 0) == 1)
            {
                return;
            }
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                return;
            }

            PlayerPrefs.SetInt(ReviewShownKey, 1);
            PlayerPrefs.Save();
            Instantiate(gameObject);
        }

        private void Start()
        {
            _message.text = Localization.Get("USER_RATING_MESSAGE");
            _rateButton.GetComponentInChildren<Text>().text = Localization.Get("USER_RATING_RATE");
            _laterButton.GetComponentInChildren<Text>().text = Localization.Get("USER_RATING_LATER");
            _rateButton.onClick.AddListener(Rate);
            _laterButton.onClick.AddListener(Close);
        }

        private void Rate()
        {
            Application.OpenURL(StoreUrl + Application.identifier);
            Close();
        }

        private void Close()
        {
            Destroy(gameObject);
        }
    }
}
