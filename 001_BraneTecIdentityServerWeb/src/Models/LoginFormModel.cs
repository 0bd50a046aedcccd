/*
 * Form model for signing in; both fields carry Required annotations, so validation fails if either
 * is empty.
 */
using System.ComponentModel.DataAnnotations;

namespace BraneTec.IdentityServer.Web.Models
{

    public class LoginFormModel
    {
        [Required(ErrorMessage = "Email veld is verplicht.")]
        public string name { get; set; } = string.Empty;
        [Required(ErrorMessage = "Wachtwoord veld is verplicht.")]
        public string password { get; set; } = string.Empty;
    }
}
