/*
 * Top-level contract for account operations: initiation, login and sign-up either by email and
 * password or by an email, subject and token triple, logout, status toggles, coupon checks, and
 * password reset or change. Every call is asynchronous and cancellable, and each sign-up variant
 * also takes a coupon string.
 */
using System.Threading;
using System.Threading.Tasks;
using Branerex.Core.Data;

namespace Branerex.Core
{
    public interface IService
    {
        Task InitiateAsync(CancellationToken cancellationToken);

        Task LogInAsync(string email, string password, CancellationToken cancellationToken);
        Task LogInFacebookAsync(string email, string subject, string token, CancellationToken cancellationToken);
        Task LogInGoogleAsync(string email, string subject, string token, CancellationToken cancellationToken);
        Task LogOutAsync(CancellationToken cancellationToken);

        Task SignUpAsync(string email, string password, string coupon, CancellationToken cancellationToken);
        Task SignUpFacebookAsync(string email, string subject, string token, string coupon, CancellationToken cancellationToken);
        Task SignUpGoogleAsync(string email, string subject, string token, string coupon, CancellationToken cancellationToken);

        Task SetStreamingStatusAsync(bool enabled, CancellationToken cancellationToken);
        /// <summary>
        /// Unlike the other two status setters, the terms status also takes a version and a vid
        /// string alongside its flag.
        /// </summary>
        Task SetTosStatusAsync(bool accepted, string version, string vid, CancellationToken cancellationToken);
        Task SetWorkerStatusAsync(bool allowed, CancellationToken cancellationToken);

        /// <summary>
        /// The only member here that returns data, a CouponData for the given code.
        /// </summary>
        Task<CouponData> CheckCouponAsync(string code, CancellationToken cancellationToken);
        Task ResetPasswordAsync(string email, CancellationToken cancellationToken);
        Task ChangePasswordAsync(string currentPassword, string newPassword, CancellationToken cancellationToken);
    }
}
