-- The MES database stand-in: one schema for each MES area, each table with the columns under the
-- names that the code reads. Loading it drops and recreates every schema, so the data is gone.
SET client_min_messages = warning;
DROP SCHEMA IF EXISTS mama, carma, evaprod, ua, pa CASCADE;
CREATE SCHEMA mama;
CREATE SCHEMA carma;
CREATE SCHEMA evaprod;
CREATE SCHEMA ua;
CREATE SCHEMA pa;

CREATE TABLE mama.t_mat_def (
    mat_def_id text PRIMARY KEY,
    part_number text,
    part_name text
);

CREATE TABLE mama.t_mat_container (
    part_id text,
    part_id_type text,
    mat_def_id text REFERENCES mama.t_mat_def,
    lock_descript text,
    user_comment text
);

CREATE TABLE carma.t_car_subunit (
    car_id text,
    car_id_type text,
    car_type text,
    transaction_type text,
    pos_id text,
    subunit_id text,
    subunit_id_type text,
    updated timestamp
);

CREATE TABLE carma.t_car_subunit_log (LIKE carma.t_car_subunit);

CREATE TABLE evaprod.pd_lfd_run (
    runid text,
    run_key_prt text,
    run_seq_key text
);

CREATE TABLE evaprod.pd_lfd_ted2 (
    run_key_prt text,
    run_seq_key text,
    txt_info text
);

CREATE TABLE ua.t_user (
    login_name text PRIMARY KEY,
    password text,
    description text,
    first_name text,
    last_name text
);

CREATE TABLE pa.t_analysis (
    unit_id text,
    created timestamp,
    operator text,
    user_comment text
);
