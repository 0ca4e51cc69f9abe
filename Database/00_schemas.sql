-- Schemas of the application's database besides dbo.
CREATE SCHEMA IF NOT EXISTS appraisal;
CREATE SCHEMA IF NOT EXISTS PMS;
