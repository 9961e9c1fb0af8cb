CREATE TABLE [CertificadosElectronicos] (
 [EmpresaId] DECIMAL(18) NOT NULL,
 [CertificadoThumbPrint] VARCHAR(200) NOT NULL,
 [CertificadoActivo] SMALLINT NOT NULL,
 [CertificadoEmpresa] SMALLINT NULL
);
