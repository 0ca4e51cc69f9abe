"""
Smtp: a stand-in for a real mail server, for running the notification service by hand (README,
"Starting the service"). It listens on 127.0.0.1 at the given port, requires STARTTLS with the
given certificate and key (TLS 1.0 allowed: Mono 6.8's SmtpClient offers nothing later) and prints
each message's sender, recipients, subject and body. Needs Debian's python3-aiosmtpd:

    /usr/bin/python3 stubs/Smtp/smtp.py PORT CERT KEY
"""
import email, email.policy, ssl, sys, threading
from aiosmtpd.controller import Controller


class Printer:
    async def handle_DATA(self, server, session, envelope):
        mail = email.message_from_bytes(envelope.content, policy=email.policy.default)
        print(f'From: {envelope.mail_from}\nTo: {", ".join(envelope.rcpt_tos)}\nSubject: {mail["Subject"]}\n\n'
              f'{mail.get_body().get_content()}\n', flush=True)
        return '250 OK'


port, cert, key = sys.argv[1:4]
tls = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
tls.set_ciphers('DEFAULT:@SECLEVEL=0')  # OpenSSL 3 refuses TLS 1.0 above security level 0
tls.load_cert_chain(cert, key)
Controller(Printer(), hostname='127.0.0.1', port=int(port), tls_context=tls, require_starttls=True).start()
print(f'SMTP stand-in on 127.0.0.1:{port} (STARTTLS required)', flush=True)
threading.Event().wait()
