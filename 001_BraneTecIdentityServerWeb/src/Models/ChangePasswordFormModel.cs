/*
 * Form model for a password change, validated by data annotations: name and newPassword are
 * required, and newPasswordRepeat must equal newPassword.
 */
using System.ComponentModel.DataAnnotations;

namespace BraneTec.IdentityServer.Web.Models
{

    public class ChangePasswordFormModel
    {
        [Required(ErrorMessage = "Email veld is verplicht.")]
        public string name { get; set; } = string.Empty;
        /// <summary>
        /// With no validation attribute, an empty old password passes model validation.
        /// </summary>
        public string oldPassword { get; set; } = string.Empty;
        [Required(ErrorMessage = "Nieuwe wachtwoord veld is verplicht.")]
        public string newPassword { get; set; } = string.Empty;
        [Compare(nameof(newPassword), ErrorMessage ="Wachtwoorden moeten identiek zijn.")]
        public string newPasswordRepeat { get; set; } = string.Empty;
    }
}
