// Stand-in for the MELSAVEL loyalty web service: entry point (--urls ADDRESS, --data PATH).
using MelsavelServer;

MelsavelServerApp.Create(args).Run();
