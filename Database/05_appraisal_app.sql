-- Tables of the appraisal application services (BLL.Appraisal) that nothing else uses; the evaluation
-- tables they read are in 02_appraisal.sql, the organisation and employees in 01_common.sql.

CREATE TABLE PromotionStatus (PromotionStatusCode int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Name nvarchar(200) NULL, Arabic_Name nvarchar(200) NULL);
