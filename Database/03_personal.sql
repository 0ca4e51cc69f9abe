-- Tables and columns of the personnel repositories (BLL.Personal). Columns that its entities map
-- on tables created in 01_common.sql are added here.

ALTER TABLE Location ADD COLUMN IF NOT EXISTS IsMain bit NULL;
ALTER TABLE Location ADD COLUMN IF NOT EXISTS ManagerCode int NULL;
ALTER TABLE UserType ADD COLUMN IF NOT EXISTS HaveEmployee bit NULL;
ALTER TABLE Basis ADD COLUMN IF NOT EXISTS Basic bit NULL;
ALTER TABLE SecurityUserAuthority ADD COLUMN IF NOT EXISTS AuthorityCode int NULL;
ALTER TABLE AC_SecurityUserExportAuthority ADD COLUMN IF NOT EXISTS AuthorityCode int NULL;
