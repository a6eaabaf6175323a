/*
 * Empty behaviour used as the fallback panel for failed platform login.
 */
using UnityEngine;

using Common;

namespace UI.Login
{
    public class LoginOtherPlaformController : MonoBehaviour
    {
    }
}
