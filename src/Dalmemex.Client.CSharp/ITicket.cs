/*
 * Describes a ticket whose identity fields, credential, session key, history and cipher text are
 * read-only. Its authenticator, data map and confirmation bytes are settable. It also returns a
 * response string and reports impersonation.
 */
using System;

namespace Dalmemex.Client.CSharp
{
    public interface ITicket
    {
        byte Version { get; }
        System.Guid Uuid { get; }
        string ResourceId { get; }
        string UserId { get; }
        System.DateTime CreationTime { get; }
        Dalmemex.Client.CSharp.DalmemexCredential Credential { get; }
        Dalmemex.Client.CSharp.DalmemexSecretKey SessionKey { get; }
        Dalmemex.Client.CSharp.DalmemexTicketHistory TicketHistory { get; }
        string EntryDN { get; }
        string CipherText { get; }
        Dalmemex.Client.CSharp.DalmemexAuthenticator Authenticator { get; set; }
        Dalmemex.Client.CSharp.DalmemexDatamap DataMap { get; set; }
        byte[] Confirmation { get; set; }
        string GetTicketResponse();
        string GetImpersonator();
        bool IsImpersonated();
    }
}
