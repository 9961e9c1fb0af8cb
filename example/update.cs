#:project ../src/prcupdcertificadoelectronico.csproj
// Calls the procedure as another program would: EMPRESAID THUMBPRINT ACTIVO EMPRESA.
new GeneXus.Programs.prcupdcertificadoelectronico().execute(long.Parse(args[0]), args[1], short.Parse(args[2]), short.Parse(args[3]));
