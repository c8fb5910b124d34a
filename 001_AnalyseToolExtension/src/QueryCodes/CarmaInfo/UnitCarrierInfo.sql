SELECT sul.car_id, sul.car_id_type, sul.pos_id, sul.car_type, sul.subunit_id, sul.subunit_id_type,
       car.qty, car.operator, car.user_comment, car.created, car.updated,
       CASE WHEN del.deleted_date IS NULL THEN 'false' ELSE 'true' END has_deleted, del.deleted_date,
       car.lock_descript, car.lock_comment, car.lock_operator, car.lock_created
FROM carma.t_car_subunit_log sul
LEFT JOIN carma.t_carrier car ON car.car_id = sul.car_id
LEFT JOIN (SELECT dsl.car_id, MAX(dsl.updated) deleted_date
           FROM carma.t_car_subunit_log dsl
           WHERE dsl.subunit_id = ':unitId' AND dsl.transaction_type = 'Delete_Subunit'
           GROUP BY dsl.car_id) del ON del.car_id = sul.car_id
WHERE sul.subunit_id = ':unitId' AND sul.transaction_type <> 'Delete_Subunit'
ORDER BY sul.updated DESC
